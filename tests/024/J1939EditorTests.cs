/*
 * Tests the J1939 editor against a project with a CANbus, a J1939 manager below it and an ECU
 * below the manager, in a temporary folder that also stands in as the component manager's root
 * folder. The constructor builds a small SQLite database Engines.db in that folder's J1939
 * subfolder before the project exists, so the editor finds it as the only installed database.
 * Tests open editors in a shared Frame, query the database through the DAO layer, save parameter
 * groups to the ECU's connector and load them back, and check the custom group model. Dispose
 * restores the root folder and releases SQLite's pooled connections so the folder can be deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.P024
{
    /// <summary>
    /// The J1939 editor on a manager and an ECU of a project below a CAN bus, with a J1939
    /// database in the installation's J1939 folder.
    /// </summary>
    [Collection("Projects of the engine")]
    public class J1939EditorTests : IDisposable
    {
        /// <summary>
        /// The folder of the test assembly; the bus description is taken from the 021 test data
        /// beside it.
        /// </summary>
        static readonly string Output = Path.GetDirectoryName(typeof(J1939EditorTests).Assembly.Location);
        static readonly string DataFolder = Path.Combine(Output, "024", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "024-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The root folder before the test, restored in Dispose.
        /// </summary>
        readonly string _rootFolder;
        readonly IProject _project;
        /// <summary>
        /// One frame per test instance; it stays hidden until a test calls Show.
        /// </summary>
        readonly Frame _frame = new Frame();
        readonly Guid _bus, _manager, _ecu;

        public J1939EditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(Path.Combine(_folder, "J1939"));
            // The J1939 databases are the *.db files of the installation's J1939 folder.
            _rootFolder = ComponentManager.Singleton.RootFolder;
            // The root is switched before the database and the project are created, so every
            // lookup of J1939 databases lands in this test's folder.
            ComponentManager.Singleton.RootFolder = _folder;
            CreateDatabase(Path.Combine(_folder, "J1939", "Engines.db"));
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
            _bus = AddDevice(Guid.Empty, "CANbus", Path.Combine(Output, "021", "Data", "Bus.devdesc.xml"));
            _manager = AddDevice(_bus, "J1939_Manager", Path.Combine(DataFolder, "J1939Manager.devdesc.xml"));
            _ecu = AddDevice(_manager, "ECU", Path.Combine(DataFolder, "ECU.devdesc.xml"));
        }

        public void Dispose()
        {
            // The engine's frame is reset before the frame is disposed, so later tests never reach
            // a disposed frame.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            ComponentManager.Singleton.RootFolder = _rootFolder;
            // Pooled connections can still hold Engines.db open; clearing the pools first keeps
            // Directory.Delete from failing on a locked file.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(stDescription);
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        IDeviceObject Read(Guid device)
        {
            return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, device).Object;
        }

        IConnector Connector(IDeviceObject device, int nModuleType)
        {
            // Single throws unless the device has exactly one connector of that module type.
            return device.Connectors.Cast<IConnector>().Single(c => c.ModuleType == nModuleType);
        }

        DeviceEditorView Open(Guid device)
        {
            // DoEvents runs before the type check so the view has finished loading its editors and
            // pages.
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, device), Guid.Empty, null);
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        /// <summary>
        /// A database of the J1939 editor's schema: EEC1 (PGN 61444) with engine speed and torque,
        /// and CCVS (PGN 65265) with the wheel-based vehicle speed.
        /// </summary>
        static void CreateDatabase(string stPath)
        {
            // CreateFile makes an empty database; PG holds the groups, Signal the signals, and
            // PG_Signal links them with each signal's bit position in its group.
            SQLiteConnection.CreateFile(stPath);
            using (var connection = new SQLiteConnection("Data Source=" + stPath))
            {
                connection.Open();
                Execute(connection, "CREATE TABLE PG (PGN INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Length INTEGER, Priority INTEGER)");
                Execute(connection, "CREATE TABLE Signal (SPN INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Unit TEXT, BigEndian BOOLEAN, BitLength INTEGER, DataType INTEGER, Min REAL, Max REAL, Scaling REAL, Offset REAL)");
                Execute(connection, "CREATE TABLE PG_Signal (PGN INTEGER, SPN INTEGER, BitPos INTEGER)");
                // EEC1 and CCVS both have 8 bytes of data; their priorities are 3 and 6.
                Execute(connection, "INSERT INTO PG VALUES (@0, @1, @2, @3, @4)", 61444, "EEC1", "Electronic Engine Controller 1", 8, 3);
                Execute(connection, "INSERT INTO PG VALUES (@0, @1, @2, @3, @4)", 65265, "CCVS", "Cruise Control/Vehicle Speed", 8, 6);
                // Values follow the Signal column order: SPN, name, description, unit, big endian,
                // bit length, data type, min, max, scaling, offset.
                Execute(connection, "INSERT INTO Signal VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8, @9, @10)", 190, "Engine Speed", "Actual engine speed", "rpm", false, 16, 0, 0.0, 8031.875, 0.125, 0.0);
                Execute(connection, "INSERT INTO Signal VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8, @9, @10)", 513, "Actual Engine - Percent Torque", "Torque of the engine", "%", false, 8, 0, -125.0, 125.0, 1.0, -125.0);
                Execute(connection, "INSERT INTO Signal VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8, @9, @10)", 84, "Wheel-Based Vehicle Speed", "Speed of the vehicle", "km/h", false, 16, 0, 0.0, 250.996, 0.00390625, 0.0);
                // Torque (513) is linked before engine speed (190), at bit 16 and bit 24; the
                // tests expect the signals of EEC1 in exactly that order.
                Execute(connection, "INSERT INTO PG_Signal VALUES (@0, @1, @2)", 61444, 513, 16);
                Execute(connection, "INSERT INTO PG_Signal VALUES (@0, @1, @2)", 61444, 190, 24);
                Execute(connection, "INSERT INTO PG_Signal VALUES (@0, @1, @2)", 65265, 84, 8);
            }
        }

        static void Execute(SQLiteConnection connection, string stCommand, params object[] values)
        {
            using (var command = new SQLiteCommand(stCommand, connection))
            {
                // Values are bound by position to @0, @1 and so on, so the placeholders in the
                // command text must be numbered in that order.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void TheJ1939EditorOpensOnTheManagerAndTheECUInTheFrame()
        {
            // The frame must be shown before editors are opened in it.
            _frame.Show();
            DeviceEditorView manager = Open(_manager);
            // Its connector to the bus is a CAN connector of the child's side, which the CANbus
            // editor takes as a CANopen manager's; the J1939 editor has the connector ECUs plug into.
            Assert.Equal(new[] { "CANopenMasterConnectorEditor", "J1939ManagerConnectorEditor" }, manager.ConnectorEditors.Select(editor => editor.GetType().Name));
            var databasePage = Assert.Single(manager.Pages.OfType<DatabaseEditorPage>());
            var databases = (ComboBox)databasePage.Controls.Find("_cbDatabase", true).Single();
            // The combo shows "Engines", while its value, as the next test sets it, is the file
            // name "Engines.db".
            Assert.Equal(new[] { "Engines" }, databases.Items.Cast<object>().Select(databases.GetItemText));

            DeviceEditorView ecu = Open(_ecu);
            Assert.Equal("J1939DeviceConnectorEditor", ecu.ConnectorEditors.Single().GetType().Name);
            // A remote ECU: the general page and the page of the groups it transmits.
            Assert.IsType<ECUEditorPage>(ecu.Pages[0]);
            // Exactly two pages: the general ECU page and the signal page.
            Assert.Equal(2, ecu.Pages.Count);
            Assert.IsType<SignalEditorPage>(ecu.Pages[1]);
            // The captions come in the order the views were opened.
            Assert.Equal(new[] { "J1939_Manager", "ECU" }, _frame.GetEditorViews().Select(view => view.Caption));
        }

        [Fact]
        public void TheDatabaseChosenOnTheManagerIsSavedToItsConnector()
        {
            _frame.Show();
            DeviceEditorView manager = Open(_manager);
            DatabaseEditorPage page = manager.Pages.OfType<DatabaseEditorPage>().Single();
            // The user brings the page to the front and picks the database.
            var tab = (TabPage)page.Parent;
            ((TabControl)tab.Parent).SelectedTab = tab;
            // DoEvents lets the tab switch take effect so the page and its bindings are live
            // before the combo is changed.
            Application.DoEvents();
            var databases = (ComboBox)page.Controls.Find("_cbDatabase", true).Single();
            databases.SelectedValue = "Engines.db";
            // What leaving the combo does: its choice goes to the page's model.
            databases.DataBindings["SelectedValue"].WriteValue();
            // Save(true) writes the page's model into the manager object, which Read then sees.
            manager.Save(true);

            IParameter database = Connector(Read(_manager), J1939Constants.MANAGER_TYPE).HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME);
            Assert.Equal("Engines.db", database.Value);
            // From the ECU, the helper finds its manager and resolves the stored file name to a
            // full path in the root folder's J1939 subfolder.
            Assert.Equal(Path.Combine(_folder, "J1939", "Engines.db"), J1939Helper.GetCurrentDatabasePath(J1939Helper.GetJ1939ManagerDevice(Read(_ecu))));
        }

        [Fact]
        public void TheDatabaseFindsParameterGroupsWithTheirSignals()
        {
            DAOFactory factory = DAOFactory.getDAOFactory(DAOFactory.SQLITE, Path.Combine(_folder, "J1939", "Engines.db"));
            IPGDAO pgs = factory.GetPgDAO();
            try
            {
                // Sorted first because the order GetAllPGs returns is not part of what is checked.
                Assert.Equal(new uint[] { 61444, 65265 }, pgs.GetAllPGs().Select(pg => pg.uiPGN).OrderBy(n => n));
                // The pattern matches no group name or description here, only the name of SPN 190,
                // so EEC1 is found through its signal.
                ParameterGroup eec1 = pgs.FindByText("%Engine Speed%").Single();
                Assert.Equal("EEC1", eec1.sName);
                Assert.Equal(3, eec1.byPriority);
                pgs.LoadSignalRelations(eec1);
                // LoadSignalRelations fills SignalList in the order the links were inserted,
                // torque then speed.
                Assert.Equal(new uint[] { 513, 190 }, eec1.SignalList.Select(signal => signal.uiSPN));
                Signal speed = eec1.SignalList[1];
                Assert.Equal(24, speed.Link.usBitPos);
                Assert.Equal(16, speed.usBitSize);
                Assert.Equal(0.125, speed.dScaling);
                Assert.Equal("rpm", speed.sUnit);
                // Only 65265 lies between 65000 and 66000; 61444 is below the range.
                Assert.Equal(new uint[] { 65265 }, pgs.GetAllPGsByRange(65000, 66000).Select(pg => pg.uiPGN));
            }
            finally
            {
                pgs.Close();
            }
            Assert.True(pgs.IsClosed());

            ISignalDAO signals = factory.GetSignalDAO();
            try
            {
                Assert.Equal("Wheel-Based Vehicle Speed", signals.FindSignalsByPGN(65265).Single().sName);
                // The offset comes back as stored, negative value included.
                Assert.Equal(-125.0, signals.FindSignalBySPN(513).dOffset);
            }
            finally
            {
                signals.Close();
            }
            // A database file that is not there is not created: nothing is found in it.
            IPGDAO missing = DAOFactory.getDAOFactory(DAOFactory.SQLITE, Path.Combine(_folder, "J1939", "Missing.db")).GetPgDAO();
            Assert.Empty(missing.GetAllPGs());
            Assert.False(File.Exists(Path.Combine(_folder, "J1939", "Missing.db")));
        }

        /// <summary>
        /// The groups an ECU transmits are written to its connector's parameters (offline data,
        /// online data, transmission settings, signals with their IO channels) and read back.
        /// </summary>
        [Fact]
        public void TheParameterGroupsOfAnECUAreSavedToItsParametersAndLoadedBack()
        {
            IPGDAO pgs = DAOFactory.getDAOFactory(DAOFactory.SQLITE, Path.Combine(_folder, "J1939", "Engines.db")).GetPgDAO();
            ParameterGroup eec1 = pgs.FindPGByPGN(61444);
            pgs.LoadSignalRelations(eec1);
            pgs.Close();

            // The cycle time factor and the conversion flag of engine speed are set to non-default
            // values so the round trip below can be seen.
            var group = new ConfigParameterGroup(true, eec1);
            group.TxSettings.uiCycleTimeFactor = 20;
            group.SignalList[1].bEnableConversion = true;
            var helper = new J1939PGConfigHelper(true);
            helper.PgList.Add(group);

            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _ecu);
            IConnector connector = Connector((IDeviceObject)meta.Object, J1939Constants.DEVICE_TYPE);
            // The object is opened for modification and written back with SetObject; without
            // SetObject the Read below would not see the saved parameters.
            helper.SavePGsToConfig(connector, new UniqueVariableCreator(null));
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            IParameterSet parameters = Connector(Read(_ecu), J1939Constants.DEVICE_TYPE).HostParameterSet;
            Assert.Equal("1", parameters.GetParameter(J1939Constants.NUMBER_OF_TXPGs_ID).Value);
            // The PGN of the first transmitted group sits in a sub-element of the parameter at
            // FIRST_TXPG_OFFLINE_ID + 1.
            Assert.Equal("61444", parameters.GetParameter(J1939Constants.FIRST_TXPG_OFFLINE_ID + 1).SubElements[J1939Constants.PG_ONLINE_PGN].Value);
            // A remote ECU's transmitted signals are inputs of the controller, mapped to new variables.
            IParameter channel = parameters.GetParameter(J1939Constants.FIRST_TXPG_OFFLINE_ID + J1939Constants.PGSIGNAL_OFFSET + J1939Constants.SIGNAL_OFFSET + 3);
            Assert.Equal(ChannelType.Input, channel.ChannelType);
            // The variable is named after the signal with the space replaced: "Engine Speed"
            // becomes "Engine_Speed".
            Assert.Equal("Engine_Speed", channel.IoMapping.VariableMappings.First().Variable);

            var loaded = new J1939PGConfigHelper(true);
            loaded.LoadPGsFromConfig(Connector(Read(_ecu), J1939Constants.DEVICE_TYPE));
            ConfigParameterGroup back = loaded.PgList.Single();
            Assert.Equal(61444u, back.uiPGN);
            Assert.Equal("EEC1", back.sName);
            Assert.Equal(3, back.byPriority);
            Assert.Equal(20u, back.TxSettings.uiCycleTimeFactor);
            Assert.Equal(new uint[] { 513, 190 }, back.SignalList.Select(signal => signal.uiSPN));
            ConfigSignal speed = back.SignalList[1];
            Assert.Equal("Engine Speed", speed.sName);
            Assert.Equal(24, speed.Link.usBitPos);
            Assert.Equal(0.125, speed.dScaling);
            Assert.True(speed.bEnableConversion);
            Assert.False(back.SignalList[0].bEnableConversion);

            // The same group transmitted twice is an error before compiling.
            Assert.Empty(new J1939Notification().CheckDoublePGs(_project.Handle));
            meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _ecu);
            // The helper still holds the first EEC1 group, so saving it with a second copy gives
            // two groups with the same PGN and one notification.
            helper.PgList.Add(new ConfigParameterGroup(true, eec1));
            helper.SavePGsToConfig(Connector((IDeviceObject)meta.Object, J1939Constants.DEVICE_TYPE), new UniqueVariableCreator(null));
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            Assert.Single(new J1939Notification().CheckDoublePGs(_project.Handle));
        }

        /// <summary>
        /// The group of this PGN from the database, with its signals; changed by the caller,
        /// saved to the ECU's parameters and loaded back.
        /// </summary>
        ConfigParameterGroup SaveAndLoad(uint uiPGN, Action<ConfigParameterGroup> change)
        {
            // The DAO is closed before the group is changed and saved, so the database is not held
            // open during the save.
            IPGDAO pgs = DAOFactory.getDAOFactory(DAOFactory.SQLITE, Path.Combine(_folder, "J1939", "Engines.db")).GetPgDAO();
            ParameterGroup pg = pgs.FindPGByPGN(uiPGN);
            pgs.LoadSignalRelations(pg);
            pgs.Close();
            var helper = new J1939PGConfigHelper(true);
            helper.PgList.Add(new ConfigParameterGroup(true, pg));
            // The caller changes the group before it is saved, so the loaded copy shows whether
            // the change survived.
            change(helper.PgList[0]);
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _ecu);
            helper.SavePGsToConfig(Connector((IDeviceObject)meta.Object, J1939Constants.DEVICE_TYPE), new UniqueVariableCreator(null));
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            var loaded = new J1939PGConfigHelper(true);
            loaded.LoadPGsFromConfig(Connector(Read(_ecu), J1939Constants.DEVICE_TYPE));
            return loaded.PgList.Single();
        }

        [Fact]
        public void MinAndMaxOfASignalReadBackTheSameUnderACultureWithADecimalComma()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma; the finally block restores the thread's culture
            // so other tests are not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ConfigSignal speed = SaveAndLoad(65265, group => { }).SignalList.Single();
                // 250.996 must come back exactly, so min and max cannot depend on the culture's
                // decimal separator.
                Assert.Equal(250.996, speed.dMax);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ASignalConvertedWithAVerySmallScalingIsSavedAsLREAL()
        {
            ConfigSignal speed = SaveAndLoad(61444, group =>
            {
                group.SignalList[1].bEnableConversion = true;
                // With conversion on and a scaling of 0.00001, the signal's IO channel type must
                // be LREAL.
                group.SignalList[1].dScaling = 0.00001;
            }).SignalList[1];
            Assert.Equal(0.00001, speed.dScaling);
            Assert.Equal("std:LREAL", speed.IOChannelDataType);
        }

        [Fact]
        public void AGroupWithoutDescriptionInTheDatabaseIsLeftOutOfTheSearch()
        {
            string stPath = Path.Combine(_folder, "J1939", "Engines.db");
            using (var connection = new SQLiteConnection("Data Source=" + stPath))
            {
                connection.Open();
                // ET1 is inserted with a NULL description.
                Execute(connection, "INSERT INTO PG VALUES (@0, @1, NULL, @2, @3)", 65262, "ET1", 8, 6);
            }
            IPGDAO pgs = DAOFactory.getDAOFactory(DAOFactory.SQLITE, stPath).GetPgDAO();
            try
            {
                // What the Add Group dialog's search does.
                List<ParameterGroup> found = pgs.GetAllPGs();
                pgs.LoadSignalRelations(found);
                // ET1 (65262) does not appear, while both groups with a description do.
                Assert.Equal(new uint[] { 61444, 65265 }, found.Select(pg => pg.uiPGN).OrderBy(n => n));
            }
            finally
            {
                pgs.Close();
            }
        }

        [Fact]
        public void TheSingletonBuffersTheJ1939Managers()
        {
            var singleton = (J1939Singleton)ComponentManager.Singleton.CreateInstance(new Guid("{C38A68D6-6F4B-438D-886A-C01D4FFF0C4E}"));
            // Called by hand, since the instance is created directly rather than started with the
            // system instances.
            singleton.OnAllSystemInstancesAvailable();
            Assert.NotNull(singleton.NotificationHandler);
            Assert.NotNull(singleton.LanguageModelProvider);
            // The buffer holds exactly the one manager of this project.
            Assert.Equal(new[] { _manager }, singleton.J1939ManagerDeviceBuffer.DeviceGuids);
        }

        [Theory]
        [InlineData(0xFEF1u, "CCVS", 8, 6, null)]
        [InlineData(0xEF00u, "Proprietary A", 8, 6, null)]
        [InlineData(0xEF12u, "Proprietary A", 8, 6, "PDUSpecific")]
        [InlineData(0xFEF1u, "", 8, 6, "Name")]
        [InlineData(0xFEF1u, "CCVS", 0, 6, "Length")]
        [InlineData(0xFEF1u, "CCVS", 8, 8, "Priority")]
        public void ACustomParameterGroupIsCheckedBeforeItIsAdded(uint uiPGN, string stName, ushort usLength, byte byPriority, string stWrong)
        {
            // stWrong names the property whose error text model.Error must equal; null means the
            // model is valid.
            var model = new CustomPGModel { PGN = uiPGN, Name = stName, Length = usLength, Priority = byPriority };
            if (stWrong == null)
                Assert.Null(model.Error);
            else
                Assert.Equal(model[stWrong], model.Error);
            // PDUFormat is the high byte of the lower 16 bits and PDUSpecific the low byte: 0xFEF1
            // gives 0xFE and 0xF1, and 0xEF12 gives 0xEF and 0x12, which the row for 0xEF12
            // rejects as its PDUSpecific.
            Assert.Equal((byte)(uiPGN >> 8), model.PDUFormat);
            Assert.Equal((byte)uiPGN, model.PDUSpecific);
        }
    }
}
