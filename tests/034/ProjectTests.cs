/*
 * Integration tests that build a real project in a temporary folder and add objects to it through
 * the object manager. The constructor initializes the engine, creates the project and adds an
 * object named Plc Logic at the top, below which the tests hang their applications. Dispose closes
 * the current project and deletes the folder. Add accepts either a factory guid or an object type
 * guid, and Read fetches an object for reading by its guid. With these, the tests add applications
 * and lists, save and reopen the project, and check what was kept, the port clashes, nesting and
 * placement rules. The shared collection keeps these tests from running in parallel with other
 * tests that use the engine.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using Xunit;

namespace Tests.P034
{
    /// <summary>Applications and variable lists in a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class ProjectTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder name and no
        /// two runs share files.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "034-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _plcLogic;
        /// <summary>
        /// This field is not readonly because a test that reopens the project replaces it, and
        /// Dispose must close whichever instance is current.
        /// </summary>
        IProject _project;

        public ProjectTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // Guid.Empty as the parent puts this object at the project's top level.
            _plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            // The recursive delete also removes the saved project file and anything else written
            // to the folder.
            Directory.Delete(_folder, true);
        }

        Guid Add(Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            // A factory guid yields an IObjectFactory whose Create builds the object. Any other
            // guid must create an IObject directly, or the cast throws.
            IObject obj = created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
            // Each added object gets a new random guid, which is returned so the test can read the
            // object back later.
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        T Read<T>(Guid guid)
        {
            // Returns the object inside the meta object; the cast throws if the stored object is
            // not a T.
            return (T)_om.GetObjectToRead(_project.Handle, guid).Object;
        }

        [Fact]
        public void AnApplicationWithAListIsAddedSavedAndReadBack()
        {
            Guid app = Add(_plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            Guid gvl = Add(app, "GVL", "{ffbfa93a-b94d-45fc-a329-229860183b1d}");
            // The change is made on the object from GetObjectToModify and written back with
            // SetObject before the save.
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, app);
            ((ApplicationObject)mo.Object).SizeForDynamicMemory = 2048;
            _om.SetObject(mo, true);
            // The guid is taken before saving so it can be compared with the value after
            // reopening.
            Guid netVarGVL = Read<ApplicationObject>(app).NetVarGVLGuid;
            // The path is taken while the project is still open, because it is needed to reopen
            // the project after Close.
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            // Reopening replaces _project, so the reads below and Dispose use the new handle.
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var readApp = Read<ApplicationObject>(app);
            Assert.Equal(2048, readApp.SizeForDynamicMemory);
            Assert.Equal(netVarGVL, readApp.NetVarGVLGuid);
            // ApplicationGuid must equal the object guid given at Add. The list must be the only
            // child and still a GVLObject, and the language model must name the application by
            // that guid.
            Assert.Equal(app, readApp.ApplicationGuid);
            Assert.Equal(new[] { gvl }, readApp.MetaObject.SubObjectGuids);
            Assert.IsType<GVLObject>(Read<IGVLObject>(gvl));
            Assert.Contains("application-id=\"" + app + "\"", readApp.GetLanguageModel());
        }

        [Fact]
        public void AnApplicationSharingPortsWithTwoOthersIsToldOfEachPort()
        {
            Guid a = Add(_plcLogic, "A", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            Guid b = Add(_plcLogic, "B", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            Guid c = Add(_plcLogic, "C", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            // Application A has lists on ports 1300 and 1400. B shares 1300 and C shares 1400, so
            // each of A's ports clashes with exactly one other application.
            AddNetVarList(a, "1300");
            AddNetVarList(a, "1400");
            AddNetVarList(b, "1300");
            AddNetVarList(c, "1400");

            string model = Read<ApplicationObject>(a).GetLanguageModel();
            Assert.Contains(NetVarLanguageModel.GetMessageGuidPragma(a) + "\r\n{error 'Id already used in another task: Port, 1300'}", model);
            Assert.Contains(NetVarLanguageModel.GetMessageGuidPragma(a) + "\r\n{error 'Id already used in another task: Port, 1400'}", model);
        }

        void AddNetVarList(Guid app, string stPort)
        {
            // Adds a new list below the application and opens it for change in one step.
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, Add(app, "GVL" + stPort, "{ffbfa93a-b94d-45fc-a329-229860183b1d}"));
            var gvl = (IGVLObject2)mo.Object;
            // Fresh properties are created from the list, set to UDP with the given port, assigned
            // back, and then stored with SetObject.
            var properties = (NetVarProperties)gvl.CreateNetVarProperties();
            properties.ProtocolName = "UDP";
            properties.SetParameterValue("Port", stPort);
            gvl.NetVarProperties = properties;
            _om.SetObject(mo, true);
        }

        [Fact]
        public void ANestedApplicationIsNamedAfterItsParent()
        {
            Guid app = Add(_plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            Guid sub = Add(app, "Sub", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            var subApp = Read<ApplicationObject>(sub);
            // A sub application records its parent application and takes the dotted name App.Sub.
            // The top application has no parent, and the sub application is tied to no device.
            Assert.Equal(app, subApp.ParentApplicationGuid);
            Assert.Equal("App.Sub", subApp.ApplicationName);
            Assert.Equal(Guid.Empty, Read<ApplicationObject>(app).ParentApplicationGuid);
            Assert.Equal(Guid.Empty, subApp.DeviceGuid);
        }

        [Fact]
        public void TheStructureSynchronizerLeavesApplicationsOfAControllerWithoutDeviceApplication()
        {
            // The synchronizer must exist as a system instance, yet an application added below the
            // top object must stay there as its child.
            Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<DeviceApplicationProjectStructureSynchronizer>());
            Guid app = Add(_plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            Assert.Equal(_plcLogic, _om.GetMetaObjectStub(_project.Handle, app).ParentObjectGuid);
        }

        [Fact]
        public void ApplicationsSitBelowAControllerAndListsBelowAnApplication()
        {
            // Adding an application at the top level, or a list directly below the top object, is
            // refused with AddObjectConstraintException. Neither refused add leaves a child
            // behind.
            Assert.Throws<AddObjectConstraintException>(() => Add(Guid.Empty, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"));
            Assert.Throws<AddObjectConstraintException>(() => Add(_plcLogic, "GVL", "{ffbfa93a-b94d-45fc-a329-229860183b1d}"));
            Assert.Empty(_om.GetMetaObjectStub(_project.Handle, _plcLogic).SubObjectGuids);
        }
    }
}
