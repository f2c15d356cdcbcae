/*
 * Tests the navigators and commands that the host opens in its frame: the POU and device
 * navigators, the HMI panes and perspective, the application list, the folder command and dialog,
 * folder persistence, and module status icons. The constructor initializes the engine, attaches a
 * shown frame and creates a temporary project. Dispose detaches the frame before disposing it,
 * then closes the project. Batch words drive the commands as the host would. Several tests change
 * static options in OptionHelper and reset them in finally, so later tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DefaultNavigators;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using Tests.P078;
using Common = PELTELOR.ElreVia.DefaultNavigators.Common;
using Xunit;

namespace Tests.P019
{
    /// <summary>
    /// Marks an object as hidden purely through the interface; the filters below leave it out.
    /// </summary>
    public class HiddenObject : TestObject, IHiddenObject
    {
    }

    public class TestApplication : TestObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject
    {
        /// <summary>
        /// The application's GUIDs come from its meta object. Its own GUID is the application, and
        /// its parent is taken as the device, so it must sit directly below a device.
        /// </summary>
        public Guid ApplicationGuid { get { return MetaObject.ObjectGuid; } }
        public Guid ParentApplicationGuid { get { return Guid.Empty; } }
        public Guid DeviceGuid { get { return MetaObject.ParentObjectGuid; } }
    }

    /// <summary>A device of the kind the device plug-ins add.</summary>
    public class TestDevice : TestObject, IDeviceObject
    {
        /// <summary>
        /// Fixed identification values, and empty or null members for everything else the
        /// navigators do not read.
        /// </summary>
        public IDeviceIdentification DeviceIdentification { get { return new DeviceIdentificationData(4096, "Test", "1.0.0.0"); } }
        public IConnectorCollection Connectors { get { return new DeviceConnectorCollection(new List<DeviceConnector>()); } }
        public bool Disable { get; set; }
        public IDeviceInfo DeviceInfo { get { return null; } }
        public bool Exclude { get; set; }
        public IDeviceAttributesCollection Attributes { get { return null; } }
        public ICommunicationSettings CommunicationSettings { get { return null; } }
        public bool AllowsDirectCommunication { get { return false; } }
        public IParameterSet DeviceParameterSet { get { return null; } }
        public ICustomItemList CustomItems { get { return null; } }
        public void GetFiltersForDevice(bool bFlag, List<string> filterList, List<IDeviceIdentification> allowedList) { }
        public string[] GetPossibleInterfacesForInsert(int nUsedPlaces) { return new string[0]; }
        public IConnector GetRemoteDeviceConnector() { return null; }
        public object GetCanOpenManagerDevice() { return null; }
        public IConnector GetCANManagerConnector() { return null; }
        public object GetSupportedFunctions() { return null; }
    }

    /// <summary>The navigators and commands of the part as the host runs them in its frame.</summary>
    [Collection("Projects of the engine")]
    public class DefaultNavigatorsTests : IDisposable
    {
        /// <summary>
        /// The GUID the POU navigator reports as its structured view, and the view that folders are
        /// added to.
        /// </summary>
        static readonly Guid SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        /// <summary>
        /// A unique temporary folder per test instance, deleted in Dispose.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "019-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Frame _frame = new Frame();
        /// <summary>
        /// Not readonly, because a save and reload test replaces it.
        /// </summary>
        IProject _project;

        public DefaultNavigatorsTests()
        {
            SystemInstances.Engine.Initialize();
            SystemInstances.Engine.Frame = _frame;
            // The frame is shown so that opened views become active and ActiveView can be read.
            _frame.Show();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // The frame is detached from the engine before it is disposed, so the engine does not
            // keep a disposed frame.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Read on every use, because the handle changes when the project is reopened.
        /// </summary>
        int H { get { return _project.Handle; } }

        Guid Add(Guid parent, string name, TestObject obj = null)
        {
            // A plain TestObject is used when none is given.
            return _om.AddObject(H, parent, Guid.NewGuid(), obj ?? new TestObject(), name, -1);
        }

        void Run(params string[] words)
        {
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        INavigatorControl OpenPous()
        {
            Run("view", "pous");
            // The command leaves the navigator it opened as the frame's active view.
            return (INavigatorControl)_frame.ActiveView;
        }

        [Fact]
        public void ViewPousOpensThePousNavigatorWhichLeavesOutHiddenObjects()
        {
            Guid pou = Add(Guid.Empty, "Pou");
            Add(pou, "Hidden", new HiddenObject());
            INavigatorControl navigator = OpenPous();

            Assert.Equal(SVPOUS, navigator.StructuredViewGuid);
            Assert.Equal(Filter.POUs, navigator.CallbackData);
            // Only the POU is listed; its hidden child is filtered out.
            Assert.Equal(new[] { pou }, navigator.AllSVNodes.Select(n => n.ObjectGuid));
            Assert.Throws<BatchTooManyArgumentsException>(() => Run("view", "pous", "more"));
        }

        [Fact]
        public void ViewDevicesOpensTheDevicesNavigatorOverTheDevicesOfTheProject()
        {
            Guid device = Add(Guid.Empty, "Device", new TestDevice());
            Guid below = Add(device, "Below");
            Add(Guid.Empty, "Pou");
            Run("view", "devices");
            var navigator = (INavigatorControl)_frame.ActiveView;

            Assert.Equal(Filter.Devices, navigator.CallbackData);
            // The device and the object below it are listed in that order, and the root-level Pou
            // is left out.
            Assert.Equal(new[] { device, below }, navigator.AllSVNodes.Select(n => n.ObjectGuid));
        }

        [Fact]
        public void TheHmiViewCommandsOpenTheHmiPanesOverTheirOwnProjectModel()
        {
            var opened = new[] { "hmivisualizationsview", "hmidatasourcesview", "hmifeaturesview", "hmiprogrammingview" }.Select(word =>
            {
                Run("view", word);
                return (INavigatorControl5)_frame.ActiveView;
            }).ToList();

            // Each HMI command opens a pane whose callback data is the matching filter, in the
            // order the commands ran.
            Assert.Equal(new object[] { Filter.HMIVisualizations, Filter.HMIDatasources, Filter.HMIFeatures, Filter.HMIProgramming }, opened.Select(n => n.CallbackData));
            // All four panes use the HMI project model provider instead of the default one.
            Assert.All(opened, n => Assert.IsType<HMIViewsProjectModelProvider>(n.ProjectModelProvider));
        }

        [Fact]
        public void TheHmiPerspectiveIsStoredInTheWorkspaceOfANewProjectAndSwapsTheNavigatorsForTheHmiPanes()
        {
            string path = Path.Combine(_folder, "New.project");
            // "file new" creates a separate primary project, and the rest of this test works on it
            // rather than on _project.
            Run("file", "new", path);
            try
            {
                int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                _om.AddObject(h, Guid.Empty, Guid.NewGuid(), new TestObject(), "Pou", -1);
                _om.AddObject(h, Guid.Empty, Guid.NewGuid(), new TestObject(), "Pou2", -1);
                OpenPous();
                Run("view", "sethmiperspective");
                // The perspective replaces the POU navigator with three HMI panes.
                Assert.Equal(new[] { Filter.HMIDatasources, Filter.HMIFeatures, Filter.HMIVisualizations }, Navigators());
                Run("file", "save");
                Run("file", "close");
                Run("file", "open", path);
                // After saving, closing and reopening, the flag is read from the project's
                // workspace, which shows the perspective was stored with it.
                Assert.True(OptionHelper.IsProjectUsingHMIPerspective(SystemInstances.Engine.Projects.PrimaryProject.Handle));

                Run("view", "setstandardperspective");
                Assert.False(OptionHelper.IsProjectUsingHMIPerspective(SystemInstances.Engine.Projects.PrimaryProject.Handle));
                Assert.Equal(new[] { Filter.POUs }, Navigators());
                // Switching back leaves only the POU navigator and removes the backup perspective.
                Assert.Null(_frame.PerspectiveMgr.GetPerspective("HMI_Backup"));
            }
            finally
            {
                // Resets the static flag and closes the primary project even if an assertion
                // failed.
                OptionHelper.UseHmiPerspective = false;
                SystemInstances.Engine.Projects.PrimaryProject.Close();
            }
        }

        [Fact]
        public void TheApplicationListSwitchesTheHmiPanesBetweenAnApplicationAndThePous()
        {
            Guid device = Add(Guid.Empty, "Device", new TestDevice());
            Guid app = Add(device, "App", new TestApplication());
            Run("view", "hmivisualizationsview");
            var pane = (INavigatorControl)_frame.ActiveView;
            // The application list needs the HMI perspective option; it is turned off again in
            // finally.
            OptionHelper.UseHmiPerspective = true;
            try
            {
                // In the frame's menu the text command is a list of the applications; picking one runs it.
                ToolStripComboBox box = _frame.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripComboBox>()).Single(b => b.Tag is ApplicationListCommand);
                ((ToolStripMenuItem)box.OwnerItem).ShowDropDown();
                // The menu's drop-down is opened first, so the box is checked as a user would see
                // it.
                Assert.True(box.Available);
                // Applications are listed as the device name and application name joined by a dot,
                // followed by a POUs entry.
                Assert.Equal(new object[] { "Device.App", "POUs" }, box.Items.Cast<object>());
                box.SelectedItem = "Device.App";
                ((ToolStripMenuItem)box.OwnerItem).HideDropDown();
                // Picking the application makes it the project's active application and switches
                // the pane to another structured view.
                Assert.Equal(app, _project.ActiveApplication);
                Assert.Equal(new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"), pane.StructuredViewGuid);

                // By its batch words, as the host runs them.
                string[] arguments;
                // The last word is the text to select; FindCommand passes it on as the argument.
                var list = (ITextCommand)((CommandManager)SystemInstances.Engine.CommandManager).FindCommand(new[] { "view", "applicationlistcommand", "POUs" }, out arguments);
                list.ExecuteBatch(arguments);
                Assert.Equal("POUs", list.CurrentText);
                // Choosing POUs switches the pane back to the POU view.
                Assert.Equal(SVPOUS, pane.StructuredViewGuid);
            }
            finally
            {
                // Both static options are reset, because choosing entries in the list changes
                // PousActive.
                OptionHelper.PousActive = false;
                OptionHelper.UseHmiPerspective = false;
            }
        }

        [Fact]
        public void WhenTheFrameIsReadyTheStoredHmiPerspectiveIsShown()
        {
            // The initializer must exist before the frame reports ready, or the stored perspective
            // would not be applied.
            Assert.NotNull(HMIPerspectiveInitialization.Singleton);
            OptionHelper.UseHmiPerspective = true;
            try
            {
                ((Engine)SystemInstances.Engine).ReportUIReady();
                Assert.Equal(new[] { Filter.HMIDatasources, Filter.HMIFeatures, Filter.HMIVisualizations }, Navigators());
            }
            finally
            {
                OptionHelper.UseHmiPerspective = false;
            }
        }

        Filter[] Navigators()
        {
            // Sorting by enum name makes the comparison independent of the order the views opened.
            // For example, HMIDatasources, HMIFeatures and HMIVisualizations come out in that
            // order.
            return _frame.GetViews().OfType<INavigatorControl>().Select(n => (Filter)n.CallbackData).OrderBy(f => f.ToString()).ToArray();
        }

        [Fact]
        public void TheFilterSortsObjectsByTheirRootIntoDevicesAndPous()
        {
            Guid device = Add(Guid.Empty, "Device", new TestDevice());
            Guid below = Add(device, "Below");
            Guid pou = Add(Guid.Empty, "Pou");
            Guid hidden = Add(Guid.Empty, "Hidden", new HiddenObject());
            INavigatorControl navigator = OpenPous();
            // Calls the shared filter callback directly, with the navigator and an object's stub,
            // for any filter.
            Func<Guid, Filter, bool> shows = (guid, filter) => Common.FilterCallback(navigator, _om.GetMetaObjectStub(H, guid), filter);

            // The device and everything below it belong to Devices; a root object that is not a
            // device does not.
            Assert.True(shows(device, Filter.Devices) && shows(below, Filter.Devices) && !shows(pou, Filter.Devices));
            Assert.True(shows(pou, Filter.POUs) && !shows(below, Filter.POUs));
            // All and Undefined let both kinds through, but a hidden object is never shown, even
            // under All.
            Assert.True(shows(pou, Filter.All) && shows(below, Filter.Undefined));
            Assert.False(shows(hidden, Filter.All));
        }

        /// <summary>Runs "object addfolder", answering its dialog with the name.</summary>
        void AddFolder(string stName)
        {
            // Run shows a modal dialog and blocks. A forms timer still ticks on this thread inside
            // the dialog's loop, so it can answer the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                AddFolderDialog dialog = Application.OpenForms.OfType<AddFolderDialog>().FirstOrDefault();
                // The timer keeps ticking until the dialog has opened.
                if (dialog == null)
                    return;
                timer.Stop();
                dialog.FolderName = stName;
                // Setting DialogResult closes the modal dialog, which lets Run return.
                dialog.DialogResult = DialogResult.OK;
            };
            timer.Start();
            Run("object", "addfolder");
            // Disposed once Run returns, which also stops a timer that never found a dialog.
            timer.Dispose();
        }

        [Fact]
        public void AddFolderAddsTheNamedFolderBelowTheSelectedNodeOfTheActiveNavigator()
        {
            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{10DE7ED7-34FE-4ac3-97D1-97ED66E7874E}"));
            // The command is disabled until a navigator is active.
            Assert.False(command.Enabled);
            INavigatorControl navigator = OpenPous();
            Assert.True(command.Enabled);

            AddFolder("Folder");
            IStructuredView view = _om.GetStructuredView(H, SVPOUS);
            // With nothing selected, the folder is added at the root of the POU view.
            ISVNode folder = view.Children.Single();
            Assert.True(folder.IsFolder);
            Assert.Equal("Folder", folder.Name);

            navigator.SelectedSVNodes = new[] { folder };
            // With the folder selected, the next folder is added beneath it, and the navigator
            // then shows both nodes.
            AddFolder("Sub");
            Assert.Equal("Sub", view.GetNode(folder.ObjectGuid).Children.Single().Name);
            Assert.Equal(2, navigator.AllSVNodes.Length);
        }

        [Fact]
        public void TheFolderDialogAcceptsOnlyANameThatIsNotBlank()
        {
            using (var dialog = new AddFolderDialog())
            {
                Button ok = (Button)dialog.AcceptButton;
                // The dialog's error provider is private, so it is read by reflection.
                var errors = (ErrorProvider)typeof(AddFolderDialog).GetField("_errorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                TextBox box = dialog.Controls.OfType<TextBox>().Single();
                dialog.FolderName = "  ";
                // A name of only blanks disables OK and sets the error text.
                Assert.False(ok.Enabled);
                Assert.Equal("Invalid folder name", errors.GetError(box));
                dialog.FolderName = "A";
                Assert.True(ok.Enabled);
                // A valid name clears the error back to an empty string.
                Assert.Equal(string.Empty, errors.GetError(box));
            }
            Assert.False(FolderObject.CheckFolderName(" "));
            // Only blank names are rejected; a blank inside a name is allowed.
            Assert.True(FolderObject.CheckFolderName("a b"));
        }

        [Fact]
        public void AFolderOfTheFactoryIsSavedWithItsViewAndReadBack()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{BA66A801-C738-4176-B072-DFE26ACE36D3}"));
            // The factory is given no arguments; the structured view is set afterwards.
            var folder = (IFolderObject)factory.Create(new string[0]);
            folder.StructuredViewGuid = SVPOUS;
            Guid folderGuid = Guid.NewGuid();
            // The folder is added through the structured view rather than through the object
            // manager, so it is placed in that view.
            _om.GetStructuredView(H, SVPOUS).AddObject(folderGuid, folder, "Folder");
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            // After reopening from disk, both the folder's view GUID and its node in the view must
            // still be present.
            _project = SystemInstances.Engine.Projects.OpenProject(path);

            var read = (FolderObject)_om.GetObjectToRead(H, folderGuid).Object;
            Assert.Equal(SVPOUS, read.StructuredViewGuid);
            Assert.True(_om.GetStructuredView(H, SVPOUS).GetNode(folderGuid).IsFolder);
            Assert.Equal(typeof(FolderObject), factory.ObjectType);
            Assert.Equal("Folder", factory.Name);
        }

        [Fact]
        public void AModuleStatusShowsWhetherTheConnectorRunsFaultlessly()
        {
            // Reads the private static icon fields by reflection, so Assert.Same checks that the
            // exact shared icon instance is returned.
            Func<string, System.Drawing.Icon> icon = name => (System.Drawing.Icon)typeof(Common).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Four flags make up a connector that is enabled, configured and active, with its
            // driver available.
            ModuleStatus running = ModuleStatus.Enable | ModuleStatus.DriverAvailable | ModuleStatus.ConnectorConfigured | ModuleStatus.ConnectorActive;

            // With only Enable and ConnectorActive set, or with everything except ConnectorActive,
            // no status icon is shown.
            Assert.Same(icon("ICON_EMPTY"), Common.GetModuleStatusIcon(ModuleStatus.Enable | ModuleStatus.ConnectorActive));
            Assert.Same(icon("ICON_EMPTY"), Common.GetModuleStatusIcon(running & ~ModuleStatus.ConnectorActive));
            // Everything set except ConnectorFound shows the connecting icon; adding
            // ConnectorFound shows OK.
            Assert.Same(icon("ICON_MODULECONNECTING"), Common.GetModuleStatusIcon(running));
            Assert.Same(icon("ICON_MODULEOK"), Common.GetModuleStatusIcon(running | ModuleStatus.ConnectorFound));
            Assert.Same(icon("ICON_MODULEDIAGNOSIS"), Common.GetModuleStatusIcon(running | ModuleStatus.ConnectorFound | ModuleStatus.ConnectorDiagnosticAvailable));
            // A bus error on a found connector shows the error icon; ConnectorError together with
            // an available diagnostic shows the combined icon.
            Assert.Same(icon("ICON_MODULEERROR"), Common.GetModuleStatusIcon(running | ModuleStatus.ConnectorFound | ModuleStatus.ConnectorBusError));
            Assert.Same(icon("ICON_MODULEERROR_DIAGNOSIS"), Common.GetModuleStatusIcon(running | ModuleStatus.ConnectorError | ModuleStatus.ConnectorDiagnosticAvailable));
            // Adding a raw bit that none of the cases above use gives the unknown icon.
            Assert.Same(icon("ICON_MODULEUNKNOWN"), Common.GetModuleStatusIcon(running | (ModuleStatus)0x1000));
        }
    }
}
