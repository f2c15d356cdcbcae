/*
 * Drives the device communication editor of one controller through the frame, against the local
 * gateway driver and its simulated device. The constructor creates a project in a fresh temporary
 * folder and adds a top-level controller from inline description text; Dispose undoes it in
 * reverse and fails the test if any message-loop exception was recorded. Tests build on a few
 * helpers. Open shows the editor view, Run executes a batch command by its words, Find searches a
 * control tree, WaitFor pumps the message loop until a condition holds, and Answer fills the next
 * modal dialog. Scans, connections and log fetches complete on other threads, so results are
 * always awaited through WaitFor rather than read at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.Part020
{
    /// <summary>The communication editor of a controller in a project, opened in the frame, against the local gateway and its simulated device.</summary>
    [Collection("Projects of the engine")]
    public class CommunicationEditorTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, named with a dashless GUID, so that projects of tests
        /// in the same collection never share files; Dispose deletes it recursively.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "020-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();
        readonly Guid _plc;
        /// <summary>
        /// Set only by tests that add a gateway, directly or through the add-gateway dialog;
        /// Dispose removes it from the online manager when it is not null.
        /// </summary>
        IGateway _gateway;
        /// <summary>
        /// Filled by OnThreadException while the test runs and checked empty at the end of Dispose.
        /// </summary>
        readonly System.Collections.Generic.List<Exception> _threadExceptions = new System.Collections.Generic.List<Exception>();

        public CommunicationEditorTests()
        {
            // Subscribed before anything else, so exceptions raised while the engine initializes
            // or the project is built are recorded as well.
            Application.ThreadException += OnThreadException;
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // The engine gets this frame before any editor is opened; Open and the tests call the
            // frame's OpenEditorView and expect it to host the views.
            SystemInstances.Engine.Frame = _frame;
            var plc = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 1234</Id><Version>3.5.15.0</Version></DeviceIdentification>"
                + "<DeviceInfo><Name>PLC</Name></DeviceInfo><Attributes><Attribute name='allows-direct-communication'>true</Attribute></Attributes>"
                + "<Connector connectorId='1' moduleType='4096' role='parent' interface='Common.PCI' /></Device></DeviceDescription>", _folder);
            // The controller is a top-level object of the project (parent Guid.Empty); its object
            // GUID is kept for opening the editor and for reading the stored communication
            // settings back.
            _plc = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
        }

        /// <summary>
        /// Teardown in reverse of setup: the gateway first, while the online manager and project
        /// still exist, then the frame, the project and its folder.
        /// </summary>
        public void Dispose()
        {
            if (_gateway != null)
                ((IOnlineManager3)SystemInstances.OnlineMgr).RemoveGateway(_gateway.GatewayGuid);
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
            // The handler is removed before the assertion, so a failing Assert.Empty still leaves
            // no handler attached for the next test.
            Application.ThreadException -= OnThreadException;
            Assert.Empty(_threadExceptions);
        }

        DeviceEditorView Open()
        {
            // The view opens on the stored object's stub; one DoEvents lets the frame process what
            // opening posted before the view is checked and used.
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _plc), Guid.Empty, null);
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        /// <summary>A gateway of the online manager to this machine's gateway (with the simulated devices).</summary>
        void AddLocalGateway()
        {
            IOnlineManager3 onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
            // Single fails the test unless the online manager has exactly one driver with the
            // local driver's GUID; its default parameters are used unchanged.
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            _gateway = onlineMgr.AddGateway("Tests020Editor", driver.DriverGuid, driver.CreateParams());
        }

        static void Run(params string[] words)
        {
            string[] arguments;
            // The command manager matches the leading words to a batch command and returns the
            // remaining words as its arguments; for example "devicecommunication", "scannetwork"
            // gives the scan command and no further words.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments);
            // A disabled command fails here with the command words in the message instead of
            // silently doing nothing.
            Assert.True(command.Enabled, string.Join(" ", words) + " is not enabled");
            command.ExecuteBatch(arguments);
        }

        static T Find<T>(Control control) where T : Control
        {
            // Depth-first: the control itself is returned when it is a T, otherwise its children
            // are searched in order and the first hit wins; null when the whole tree has none.
            return control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(found => found != null);
        }

        static void WaitFor(Func<bool> condition)
        {
            // At most 400 rounds of pumping and a 25 ms sleep, about 10 seconds in all; the loop
            // ends early as soon as the condition holds.
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(25);
            }
            // The condition is evaluated once more after the loop, so a timeout fails the test
            // rather than letting it continue on stale state.
            Assert.True(condition());
        }

        [Fact]
        public void TheScanListsTheSimulatedDeviceAndSettingTheActivePathStoresItsAddress()
        {
            AddLocalGateway();
            _frame.Show();
            DeviceEditorView view = Open();
            CommunicationPage page = Assert.IsType<CommunicationPage>(view.Pages[0]);
            NetworkModel network = (NetworkModel)Find<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(page.Control).Model;
            GatewayNetworkNode gateway = network.FindGateway(_gateway.GatewayGuid);
            // The gateway node is the page's selection when the scan command runs.
            page.SelectedNetworkNode = gateway;
            Run("devicecommunication", "scannetwork");
            // The scan reports and completes on the gateway's thread (the engine stand-in calls back there): wait until it is done.
            WaitFor(() => gateway.ChildCount > 0 && !gateway.NetworkScanInProgress);
            // After the scan reports done, 20 more rounds (about half a second of sleeps) pump the
            // message loop so whatever the scan's callbacks posted is handled before the child
            // node is read.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(25);
            }
            DeviceNetworkNode device = Assert.IsType<DeviceNetworkNode>(gateway.GetChild(0));
            // The first child of the gateway must be the simulated device at its default address,
            // compared by the address's string form.
            Assert.Equal(SimulatedDevice.DEFAULT_ADDRESS, device.DeviceAddress.ToString());

            page.SelectedNetworkNode = device;
            Run("devicecommunication", "setactivepath");
            // The assertions below read the stored object, not the editor, so the editor is saved
            // first.
            view.Save(true);
            IDeviceObject plc = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _plc).Object;
            Assert.Equal(_gateway.GatewayGuid, plc.CommunicationSettings.Gateway);
            Assert.Equal(SimulatedDevice.DEFAULT_ADDRESS, plc.CommunicationSettings.Address.ToString());
        }

        [Fact]
        public void TheLogPageReadsTheLogOfTheConnectedDevice()
        {
            AddLocalGateway();
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _plc);
            ((IDeviceObject)meta.Object).CommunicationSettings.Gateway = _gateway.GatewayGuid;
            ((IDeviceObject)meta.Object).CommunicationSettings.Address = new DeviceAddress(SimulatedDevice.DEFAULT_ADDRESS);
            // The gateway and address are stored on the controller before the online device is
            // fetched and connected, so the connection goes to the simulated device on the local
            // gateway.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            IOnlineDevice device = SystemInstances.OnlineMgr.GetOnlineDevice(_plc);
            device.Connect();
            // Disconnect sits in finally so a failing assertion does not leave the device
            // connected for later tests.
            try
            {
                _frame.Show();
                DeviceEditorView view = Open();
                LoggerPage page = view.Pages.OfType<LoggerPage>().Single();
                TabControl tabs = Find<TabControl>(view);
                // Tab pages carry their editor page in Tag; the log page's tab is selected before
                // the test waits for its entries.
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(tab => tab.Tag == page);
                var entries = Find<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(page).Model;
                // The entry of the connection's login, with the name of the device's component that wrote it.
                WaitFor(() => entries.Sentinel.ChildCount > 0 && "CmpDevice".Equals(entries.Sentinel.GetChild(0).GetValue(3)));
                // The logger choice: the standard logger, the device's logger, then the development environment's.
                LoggerInfo[] loggers = Find<ToolStrip>(page).Items.OfType<ToolStripComboBox>().SelectMany(box => box.Items.OfType<LoggerInfo>()).ToArray();
                // Identifiers in combo box order; the first and third are empty, and only the
                // third is flagged as the environment's own logging.
                Assert.Equal(new[] { "", "StdLogger", "" }, loggers.Select(info => info.Identifier));
                Assert.True(loggers[2].IsElreViaLogging);
            }
            finally
            {
                device.Disconnect();
            }
        }

        [Fact]
        public void ReplayingTheStoredLogEntriesLeavesTheNextFetchWithoutRepeats()
        {
            AddLocalGateway();
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _plc);
            ((IDeviceObject)meta.Object).CommunicationSettings.Gateway = _gateway.GatewayGuid;
            ((IDeviceObject)meta.Object).CommunicationSettings.Address = new DeviceAddress(SimulatedDevice.DEFAULT_ADDRESS);
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            IOnlineDevice device = SystemInstances.OnlineMgr.GetOnlineDevice(_plc);
            device.Connect();
            try
            {
                // The login and a shell command: at least two entries on the device.
                IPLCShellServiceHandler shell = ((IOnlineDevice7)device).CreatePLCShellServiceHandler();
                shell.EndExecuteShellCommand(shell.BeginExecuteShellCommand(null, null, "rtsinfo"));
                // A logger built directly on the device address, outside any editor, so the fetch
                // sequence can be driven and counted by the test.
                OnlineLogger logger = new OnlineLogger(new DeviceAddress(SimulatedDevice.DEFAULT_ADDRESS));
                logger.Reset(new LoggerInfo("", "", false));
                // Counts ConnectionStopped events; each stage of a fetch ends with one, so the
                // waits below use this count as progress.
                int nStopped = 0;
                logger.EntriesAdded += (sender, e) => { };
                logger.ConnectionStopped += (sender, e) => nStopped++;
                // The entries, then the names of their components.
                logger.BeginGetNewLogEntries((IOnlineDevice3)device, null);
                // A first fetch ends after two stops, one for the entries and one for their
                // component names.
                WaitFor(() => nStopped == 2);
                int nEntries = logger.Entries.Count;
                Assert.True(nEntries > 1);

                // The stored entries are replayed into the logger; the next fetch then waits for
                // one more stop, the third, and the count must stay at the first fetch's total, so
                // no entry came back twice.
                logger.GetOldLogEntries();
                logger.BeginGetNewLogEntries((IOnlineDevice3)device, null);
                WaitFor(() => nStopped == 3);
                Assert.Equal(nEntries, logger.Entries.Count);
            }
            finally
            {
                device.Disconnect();
            }
        }

        [Fact]
        public void AnotherViewClosesWithoutAskingForTheUserManagementsOfflineChanges()
        {
            // A second top-level device, a clone of the controller's object, whose view is opened
            // and closed alongside the controller's editor.
            Guid other = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(),
                (IObject)((GenericObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _plc).Object).Clone(), "Other", -1);
            // User data stored in the device by an older version: opening the editor takes it over as an offline change.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _plc);
            ((IDeviceObject6)meta.Object).UserManagement = "<DeviceUserManagement><UserList Flags='4'><User Name='Administrator' Flags='1'/></UserList>"
                + "<GroupList Flags='4'><Group Name='Administrator' Flags='32'><UserMember>Administrator</UserMember></Group></GroupList></DeviceUserManagement>";
            // The user management text is stored before the editor opens.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            // The fake message service answers every Prompt with Cancel; if closing the other view
            // asked about the controller's offline changes, Cancel would keep it open and the
            // final assertion would fail.
            var messages = Tests.P089.Fake.Of<IMessageServiceWithKeys>("Prompt", PromptResult.Cancel);
            using (Tests.P089.Bag.Set(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.APEnvironment), "MessageServiceProvider",
                Tests.P089.Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IMessageServiceWithKeys>>("Value", messages)))
            {
                _frame.Show();
                DeviceEditorView view = Open();
                TabControl tabs = Find<TabControl>(view);
                // The user management tab is selected and the message loop pumped once before the
                // other view is opened.
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(tab => tab.Tag is UserManagementPage);
                Application.DoEvents();
                var otherView = (DeviceEditorView)_frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, other), Guid.Empty, null);
                Application.DoEvents();
                _frame.CloseView(otherView);
                // Closing succeeded only if the other view was disposed despite the cancelling
                // prompt answer.
                Assert.True(otherView.IsDisposed);
            }
        }

        /// <summary>Answers the next dialog of type T that opens: its fields set by <paramref name="fill"/>, then OK.</summary>
        static void Answer<T>(Action<T> fill) where T : Form
        {
            // The handler must be declared before it is assigned, so the lambda can remove itself
            // by reference.
            EventHandler idle = null;
            // Application.Idle is also raised inside a modal dialog's message loop, so this
            // handler runs while the dialog is shown; Answer must therefore be called before the
            // call that shows the dialog.
            idle = (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                // Idle rounds before the dialog becomes visible are skipped and the handler stays
                // subscribed.
                if (dialog == null)
                    return;
                // Unsubscribed before filling, so only the first visible dialog of type T is
                // answered, even if filling raises further idle events.
                Application.Idle -= idle;
                fill(dialog);
                // Setting DialogResult on a modal form closes it, and the call that showed it
                // returns OK.
                dialog.DialogResult = DialogResult.OK;
            };
            Application.Idle += idle;
        }

        /// <summary>
        /// Mono's GDI+ errors of painting text (InvalidParameter in the page's rich text box) are handled while a test
        /// runs: without a handler Mono prints them and calls Application.Exit, which closes the frame and ends the modal
        /// loop of the next dialog shown as if cancelled. Other exceptions of the message loop fail the test.
        /// </summary>
        void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Only ArgumentExceptions whose stack trace passes through the GDI+ status check are
            // ignored; any other exception, or one without a stack trace, is recorded for Dispose.
            if (!(e.Exception is ArgumentException && e.Exception.StackTrace != null && e.Exception.StackTrace.Contains("System.Drawing.GDIPlus.CheckStatus")))
                _threadExceptions.Add(e.Exception);
        }

        CommunicationPage OpenCommunicationPage(out NetworkModel network)
        {
            _frame.Show();
            // The communication page is expected as the first page of the controller's editor.
            CommunicationPage page = Assert.IsType<CommunicationPage>(Open().Pages[0]);
            network = (NetworkModel)Find<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(page.Control).Model;
            return page;
        }

        [Fact]
        public void TheAddGatewayDialogAddsAGatewayThatThePageLists()
        {
            NetworkModel network;
            CommunicationPage page = OpenCommunicationPage(out network);
            // Six hex characters of a new GUID make the name unique, so the lookup by name below
            // cannot hit a gateway added by another test.
            string name = "Tests020Added" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Answer<GatewayForm>(dialog =>
            {
                dialog.GatewayName = name;
                dialog.DriverGuid = LocalGatewayDriver.DRIVER_GUID;
            });
            // Shows the gateway dialog; the idle handler registered above fills in the name and
            // driver and confirms it.
            page.AddGateway();
            GatewayNetworkNode node = network.FindGatewayByName(name);
            Assert.NotNull(node);
            // Kept in the field so Dispose removes the added gateway from the online manager.
            _gateway = node.Gateway;
            Assert.Same(node, page.SelectedNetworkNode);
            Assert.Equal(LocalGatewayDriver.DRIVER_GUID, _gateway.DriverGuid);
            Assert.Contains(((IOnlineManager3)SystemInstances.OnlineMgr).GetGateways(), gateway => gateway.GatewayGuid == _gateway.GatewayGuid);
        }

        [Fact]
        public void TheAddDeviceDialogAddsTheSimulatedDeviceByItsAddress()
        {
            AddLocalGateway();
            NetworkModel network;
            CommunicationPage page = OpenCommunicationPage(out network);
            GatewayNetworkNode gateway = network.FindGateway(_gateway.GatewayGuid);
            page.SelectedNetworkNode = gateway;
            // Registered before AddDevice shows the dialog; the handler enters the simulated
            // device's default address and confirms.
            Answer<AddDeviceForm>(dialog => dialog.SystemAddress = SimulatedDevice.DEFAULT_ADDRESS);
            page.AddDevice();
            // The new node is looked up by gateway GUID and address, then checked to hang under
            // the selected gateway and to be selected itself.
            DeviceNetworkNode device = network.FindDevice(_gateway.GatewayGuid, SimulatedDevice.DEFAULT_ADDRESS);
            Assert.NotNull(device);
            Assert.Same(gateway, device.Parent);
            Assert.Same(device, page.SelectedNetworkNode);
            // Its name is the node name the device gives.
            Assert.Equal(SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS).NodeName, device.Name);
        }

        [Fact]
        public void TheRenameDialogGivesTheScannedDeviceItsNewName()
        {
            AddLocalGateway();
            NetworkModel network;
            CommunicationPage page = OpenCommunicationPage(out network);
            GatewayNetworkNode gateway = network.FindGateway(_gateway.GatewayGuid);
            page.SelectedNetworkNode = gateway;
            Run("devicecommunication", "scannetwork");
            // Same wait as in the scan test: children present and no scan in progress, then half a
            // second more of pumping before the first child is read.
            WaitFor(() => gateway.ChildCount > 0 && !gateway.NetworkScanInProgress);
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(25);
            }
            DeviceNetworkNode device = Assert.IsType<DeviceNetworkNode>(gateway.GetChild(0));
            page.SelectedNetworkNode = device;
            // The simulated device keeps its node name (it offers no renaming service): the new name goes to the page's node,
            // and the page returns it for the command to write to the device.
            Answer<ChangeDeviceNameForm>(dialog => dialog.NewName = "Renamed020");
            Assert.Equal("Renamed020", page.ChangeDeviceName());
            Assert.Equal("Renamed020", device.NewName);
        }

        [Fact]
        public void TheEditorOpensOnTheControllerWithItsPages()
        {
            _frame.Show();
            DeviceEditorView view = Open();
            // The view's communication editor and its first page show the communication editor was
            // chosen for this controller.
            Assert.IsType<DeviceCommunicationEditor>(view.CommunicationEditor);
            Assert.IsType<CommunicationPage>(view.Pages[0]);
        }

        [Fact]
        public void TheEditorShowsTheClassicPageWhenTheSimplePageIsChosenForADeviceWithoutItsSettings()
        {
            // The option is global, so its current value is kept and put back in finally for the
            // tests that follow.
            PELTELOR.ElreVia.Controls.AvailableComPageModez mode = OptionsHelper.ComPageMode;
            OptionsHelper.ComPageMode = PELTELOR.ElreVia.Controls.AvailableComPageModez.SimpleComPage;
            try
            {
                _frame.Show();
                // With the simple page chosen, this controller still gets the classic
                // communication page as its first page.
                Assert.IsType<CommunicationPage>(Open().Pages[0]);
            }
            finally
            {
                OptionsHelper.ComPageMode = mode;
            }
        }
    }
}
