/*
 * Tests data sources and data servers on a project with two controllers, App under Device and
 * RemoteApp under Remote. The constructor sets the shared compiler version to 3.4 and Dispose
 * restores the previous one, because the factories and the generated code depend on it: at 3.5.12
 * a data source generates nothing. A data server is added under App through its factory, and a
 * data source is added under it through a factory whose wizard page is validated inside a
 * temporary frame. The tests cover creation by type guid, a save and reopen round trip, the
 * generated language model of source and server, and how DataSourceSelection builds, updates,
 * archives and prunes its tree of chosen items.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourceObject;
using Xunit;

namespace Tests.P017
{
    /// <summary>Data sources and data servers below an application of a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class DataSourceTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "017-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        /// <summary>
        /// Cast to the concrete class so tests can set Version; it is shared by the whole engine,
        /// so every change must be undone in Dispose.
        /// </summary>
        readonly CompilerVersionManager _versions = (CompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>();
        readonly Version _version;
        readonly Guid _app, _remoteApp;
        IProject _project;

        const string DATASOURCE_FACTORY = "{77CEACC8-0846-449f-9068-5D5859DC3AEF}";
        const string DATASERVER_FACTORY = "{DB30C58B-E0EC-4695-A283-200CFDFC465C}";
        const string PLC_PROVIDER = "{88BE0D5C-19D6-4463-9D1B-7DE80693D247}";

        public DataSourceTests()
        {
            SystemInstances.Engine.Initialize();
            // Saved before any change so Dispose can put it back.
            _version = _versions.Version;
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // Set after the project exists and before the controllers are added, so they are added
            // at version 3.4.
            _versions.Version = new Version(3, 4, 0, 0);
            _app = AddController("Device", "App");
            _remoteApp = AddController("Remote", "RemoteApp");
        }

        public void Dispose()
        {
            _versions.Version = _version;
            // One test closes and reopens the project and stores the new one here, so Dispose
            // closes whichever project is current.
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>A device with its PLC logic and an application.</summary>
        Guid AddController(string stDevice, string stApplication)
        {
            // Builds the chain device, then Plc Logic, then an application made by its factory,
            // and returns the application's guid, the parent for data servers.
            Guid device = Add(Guid.Empty, stDevice, new Tests.P019.TestDevice());
            Guid plcLogic = Add(device, "Plc Logic", (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")));
            return Add(plcLogic, stApplication, ((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"))).Create());
        }

        Guid Add(Guid parent, string stName, IObject obj)
        {
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        T Read<T>(Guid guid)
        {
            return (T)_om.GetObjectToRead(_project.Handle, guid).Object;
        }

        /// <summary>The data server of the application, as its factory creates it.</summary>
        Guid AddServer()
        {
            // The factory is asked to accept the parent first, and ObjectCreated runs only after
            // AddObject, so the factory can finish its work on an object that is already in the
            // project.
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(DATASERVER_FACTORY));
            Assert.True(factory.AcceptsParentObject(Read<IObject>(_app)));
            Guid server = Add(_app, "DataServer", factory.Create());
            factory.ObjectCreated(_project.Handle, server);
            return server;
        }

        /// <summary>
        /// A data source below the data server, as the host's add-object dialog creates it: the
        /// factory's wizard page (in the frame) offers the controller provider and, below the device,
        /// the application as its source.
        /// </summary>
        Guid AddDataSource(Guid server)
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(DATASOURCE_FACTORY));
            Assert.True(factory.AcceptsParentObject(Read<IObject>(server)));
            // The wizard page needs an engine frame while it exists; finally clears and disposes
            // it even when an assertion fails.
            var frame = new PELTELOR.ElreVia.Core.Host.Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                using (var page = factory.WizardPage)
                {
                    string stMessage = null;
                    System.Windows.Forms.Control failed = null;
                    // Validation must pass before the object is created; the message it returns
                    // becomes the assertion's text on failure.
                    Assert.True(((IValidateableControl)page).Validate(ref stMessage, ref failed), stMessage);
                    Guid guid = Add(server, "DataSource", factory.Create());
                    factory.ObjectCreated(_project.Handle, guid);
                    return guid;
                }
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void EachClassWithATypeGuidIsCreatedByTheComponentManager()
        {
            // Every concrete class in the data source assembly that carries a type guid must be
            // created by that guid as exactly that type.
            foreach (Type type in typeof(DataSourceObject).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(TypeGuidAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
            Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<DataSourceEventWatcher>());
        }

        [Fact]
        public void ADataSourceIsSavedAndReadBackWithItsProviderAndSelection()
        {
            Guid guid = AddDataSource(AddServer());
            // The path is kept before Close; the reopened project is stored in _project so Dispose
            // closes that one.
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var read = Read<DataSourceObject>(guid);
            Assert.Equal(_remoteApp, ((StandardPLCDataSourceProvider)read.Provider).ApplicationGuid);
            Assert.IsType<DataSourceSelection>(read.Selection);
        }

        [Fact]
        public void ADataSourceGeneratesItsProviderAndSelectionBlocksOnceTheApplicationIsKnown()
        {
            Guid guid = AddDataSource(AddServer());
            string stModel = Read<DataSourceObject>(guid).GetLanguageModel();
            Assert.Contains("name=\"__DATASOURCE__ERROR_DataSource\"", stModel);
            Assert.Contains("{error '" + PELTELOR.ElreVia.DataSourceObject.Strings.ConnectedApplicationNotCompiled, stModel);
            Assert.DoesNotContain("__DataSource_InitProvider", stModel);

            // The types of an earlier compile of the application stand for its compile information.
            ((DataSourceSelection)Read<DataSourceObject>(guid).Selection).DataTypes = new System.Collections.ArrayList();
            stModel = Read<DataSourceObject>(guid).GetLanguageModel();
            Assert.Contains("FUNCTION_BLOCK __DataSource_InitProvider", stModel);
            Assert.Contains("__initStandardPLCDataSource.appIdentification.stAppName := 'RemoteApp';", stModel);
            Assert.Contains("FUNCTION_BLOCK __DataSource_InitSelection", stModel);
            Assert.Contains("show_compile", stModel);
            Assert.DoesNotContain("{error", stModel);

            // At 3.5.12 the data source generates an empty model, and the server factory refuses
            // RemoteApp as its parent.
            _versions.Version = new Version(3, 5, 12, 0);
            Assert.Equal(string.Empty, Read<DataSourceObject>(guid).GetLanguageModel());
            Assert.False(((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(DATASERVER_FACTORY))).AcceptsParentObject(Read<IObject>(_remoteApp)));
        }

        [Fact]
        public void TheDataServerInitializesEachOfItsDataSourcesInItsGlobalList()
        {
            // The data server's guid is the parent of the data source that was just added.
            Guid server = _om.GetMetaObjectStub(_project.Handle, AddDataSource(AddServer())).ParentObjectGuid;
            string stModel = ((ILanguageModelProvider)Read<IObject>(server)).GetLanguageModel();
            // With one source, the array runs from 0 to 0, the count is 1, and element 0 is
            // initialized through its address.
            Assert.Contains("__arrDataSources :ARRAY[0..0] OF DataSource;", stModel);
            Assert.Contains("__DataSourceInitProvider.InitializeDataSource(ADR(__arrDataSources[0]));", stModel);
            Assert.Contains("__DataServer._sources.iCount := 1;", stModel);
            Assert.Contains("name=\"__GVL_DataServer\"", stModel);
        }

        /// <summary>The address the compiler gives a property monitored by call.</summary>
        class PropertyAddress : IPropertyAddressInfo
        {
            /// <summary>
            /// Distinct fixed values let the test check that each field is kept; Size is not
            /// checked.
            /// </summary>
            public int Size { get { return 2; } }
            public int AreaInstance { get { return 1; } }
            public int OffsetInstance { get { return 8; } }
            public int AreaProperty { get { return 3; } }
            public int OffsetGet { get { return 24; } }
            public int OffsetSet { get { return 40; } }
        }

        [Fact]
        public void AChosenPropertyKeepsItsAddressInTheSelection()
        {
            _versions.Version = new Version(3, 4, 1, 0);
            var selection = new DataSourceSelection { MetaObject = _om.GetObjectToRead(_project.Handle, _app) };
            var app = new NamespacePathItem("RemoteApp", "Remote.RemoteApp", _remoteApp);
            var prg = new NamespacePathItem("PLC_PRG", "Remote.RemoteApp.PLC_PRG", Guid.Empty);
            app.AddItem(prg);
            var p = new VolatileVariablePathItem("p", "Remote.RemoteApp.PLC_PRG.p", null) { AddressInfo = new PropertyAddress() };
            prg.AddItem(p);

            // Adding a leaf brings its namespace ancestors into the selection.
            selection.AddItem(p);
            // The item found in the selection carries the address info, and its five values must
            // equal those of PropertyAddress.
            var selected = (IPropertyAddressInfo)((VariablePathItemBase)selection.FindItemByPath(p.Path)).AddressInfo;
            Assert.Equal(new[] { 1, 8, 3, 24, 40 }, new[] { selected.AreaInstance, selected.OffsetInstance, selected.AreaProperty, selected.OffsetGet, selected.OffsetSet });
        }

        [Fact]
        public void TheSelectionKeepsTheTreeOfTheChosenVariablesAndDropsEmptiedBranches()
        {
            var selection = new DataSourceSelection { MetaObject = _om.GetObjectToRead(_project.Handle, _app) };
            var root = new NamespacePathItem("Remote", "Remote", Guid.Empty);
            var app = new NamespacePathItem("RemoteApp", "Remote.RemoteApp", _remoteApp);
            var prg = new NamespacePathItem("PLC_PRG", "Remote.RemoteApp.PLC_PRG", Guid.Empty);
            root.AddItem(app);
            app.AddItem(prg);
            var a = new VolatileVariablePathItem("a", "Remote.RemoteApp.PLC_PRG.a", null) { AddressInfo = new SerializableAddressInfo() };
            var b = new VolatileVariablePathItem("b", "Remote.RemoteApp.PLC_PRG.b", null) { AddressInfo = new SerializableAddressInfo() };
            prg.AddItem(a);
            prg.AddItem(b);

            // Both leaves share the PLC_PRG branch, so it lists a then b.
            selection.AddItem(a);
            selection.AddItem(b);
            Assert.Equal(new[] { "a", "b" }, selection.FindItemByPath(prg.Path).GetItems().Select(i => i.Name));
            IDataSourceItem selected = selection.FindItemByPath(a.Path);
            // The selection holds its own item for the path, not the object that was passed to
            // AddItem.
            Assert.NotSame(a, selected);

            // Removing only a leaves the branch with b.
            selection.RemoveItem(selected);
            Assert.Equal(new[] { "b" }, selection.FindItemByPath(prg.Path).GetItems().Select(i => i.Name));
            selection.RemoveItem(selection.FindItemByPath(b.Path));
            // Removing the last leaf drops the emptied PLC_PRG branch and, with it, every
            // ancestor, so no top-level item remains.
            Assert.Null(selection.FindItemByPath(prg.Path));
            Assert.Empty(selection.GetItems(false));
        }

        [Fact]
        public void UpdatingWithoutABuildOrStoredTypesKeepsTheDataTypesOfTheSelection()
        {
            var selection = new DataSourceSelection { MetaObject = _om.GetObjectToRead(_project.Handle, _app) };
            var root = new NamespacePathItem("Remote", "Remote", Guid.Empty);
            root.AddItem(new NamespacePathItem("RemoteApp", "Remote.RemoteApp", _remoteApp));
            root.AddItem(new SymbolTypeRootDataSourceItem());
            // The private root field _sentinel is set by reflection so the tree holds an
            // application item and a data types item without a build.
            typeof(DataSourceSelection).GetField("_sentinel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(selection, root);

            // With no build and no stored types, updating keeps both children, including the item
            // named DataTypes.
            selection.UpdateItems(null);
            Assert.Equal(new[] { "RemoteApp", "DataTypes" }, root.GetItems().Select(i => i.Name));
        }

        [Fact]
        public void ASelectionStoredInTheOlderDeviceFormatFindsAndRemovesTheItemsOfItsMappedTree()
        {
            var device = new DeviceDataSourceItem("Remote", "Remote", Guid.Empty);
            device.AddItem(new ApplicationDataSourceItem("RemoteApp", "Remote.RemoteApp", _remoteApp));
            var stored = new DataSourceSelection();
            // The stored selection's root is a DeviceDataSourceItem holding an
            // ApplicationDataSourceItem.
            typeof(DataSourceSelection).GetField("_sentinel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(stored, device);
            var stream = new MemoryStream();
            var writer = new BinaryArchiveWriter();
            // The selection is written to an in-memory binary archive and read back, as a stored
            // project would load it.
            writer.Initialize(stream, null);
            writer.Save(stored);
            stream.Position = 0;
            var reader = new BinaryArchiveReader();
            reader.Initialize(stream);
            // The MetaObject is set after loading so path lookups can resolve against App.
            var selection = (DataSourceSelection)reader.Load();
            selection.MetaObject = _om.GetObjectToRead(_project.Handle, _app);

            // The path must resolve to the first child of the first top-level item of the loaded
            // tree.
            IDataSourceItem app = selection.FindItemByPath("Remote.RemoteApp");
            Assert.Same(selection.GetItems(true)[0].GetChild(0), app);
            // Removing the application also removes the emptied device item, so no top-level item
            // remains.
            selection.RemoveItem(app);
            Assert.Empty(selection.GetItems(true));
        }
    }
}
