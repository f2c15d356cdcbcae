/*
 * Exercises the CIP device editors against a project that is built fresh for each test. The
 * constructor initialises the engine, creates a project in a unique temporary folder and attaches
 * a window frame to the engine. It then adds a scanner with an EtherNet/IP adapter below it, plus
 * a top-level DeviceNet slave, all from description files in the test data folder. Helpers read a
 * device's single connector or open its editor view in that frame, and Dispose detaches the frame,
 * closes the project and deletes the folder. The tests cover editor pages, EDS parsing, default
 * images, assembly composition, saving connections to the adapter's parameters, and rebuilding the
 * I/O mapping after an edit in the editor.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.P022
{
    /// <summary>The CIP editors on an EtherNet/IP remote adapter and a DeviceNet slave of a project.</summary>
    [Collection("Projects of the engine")]
    public class CIPEditorTests : IDisposable
    {
        /// <summary>
        /// Resolves to the 022/Data folder beside the built test assembly, so the description files
        /// must be copied next to it.
        /// </summary>
        static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(CIPEditorTests).Assembly.Location), "022", "Data");
        /// <summary>
        /// A GUID in "N" format adds 32 hex digits with no hyphens, so each test instance gets its
        /// own project folder; xUnit builds a new instance for every test.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "022-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        /// <summary>
        /// Created with the fixture and handed to the engine in the constructor; tests that open
        /// editors show it first.
        /// </summary>
        readonly Frame _frame = new Frame();
        readonly Guid _scanner, _adapter, _slave;

        /// <summary>
        /// The engine is initialised before any project call, and the scanner is added before the
        /// adapter because the adapter uses the scanner's id as its parent.
        /// </summary>
        public CIPEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
            _scanner = AddDevice(Guid.Empty, "Scanner", "Scanner.devdesc.xml");
            _adapter = AddDevice(_scanner, "Adapter", "Adapter.devdesc.xml");
            _slave = AddDevice(Guid.Empty, "Slave", "Slave.devdesc.xml");
        }

        /// <summary>
        /// Clears the engine's frame before disposing the frame, so the engine holds no disposed
        /// window, then closes the project before removing its folder recursively.
        /// </summary>
        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Loads a device object from a description file in the data folder, adds it under parent
        /// (Guid.Empty for the project root) with a fresh object id, and returns that id.
        /// </summary>
        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(Path.Combine(DataFolder, stDescription));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>
        /// Reads the device object again from the object manager on each call, so it sees what was
        /// last stored; Single throws unless the device has exactly one connector.
        /// </summary>
        IConnector Connector(Guid device)
        {
            return ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, device).Object).Connectors.Cast<IConnector>().Single();
        }

        /// <summary>
        /// Opens the device's editor in the frame, then lets DoEvents handle the queued window
        /// messages from the opening before the view type is checked.
        /// </summary>
        DeviceEditorView Open(Guid device)
        {
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, device), Guid.Empty, null);
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        [Fact]
        public void TheCIPEditorOpensWithItsPagesOnAnAdapterAndASlaveInTheFrame()
        {
            // The frame is shown before opening, so the views are created inside a visible window.
            _frame.Show();
            DeviceEditorView adapter = Open(_adapter);
            // Each device has exactly one connector editor; for the adapter its device property
            // must hold the EtherNet/IP model, and for the slave the DeviceNet model.
            var editor = Assert.IsType<CIPTargetEditorBase>(adapter.ConnectorEditors.Single());
            Assert.IsType<EthernetIPDevice>(editor.device);
            // Page order is part of the check: the adapter gets target, connection, assembly and
            // parameter pages, while the slave gets only connection and parameter pages.
            Assert.Equal(new[] { typeof(TargetEditorPage), typeof(ConnectionEditorPage), typeof(AssemblyEditorPage), typeof(ParameterEditorPage) },
                adapter.Pages.Select(page => page.GetType()));

            DeviceEditorView slave = Open(_slave);
            Assert.IsType<DeviceNetDevice>(Assert.IsType<CIPTargetEditorBase>(slave.ConnectorEditors.Single()).device);
            Assert.Equal(new[] { typeof(ConnectionEditorPage), typeof(ParameterEditorPage) }, slave.Pages.Select(page => page.GetType()));
        }

        [Fact]
        public void TheEDSFilesOfTheDevicesAreRead()
        {
            // The EDS is found through the adapter's connector; the three parameters and the
            // single connection are the ones in the test data.
            CIPEDSFile eds = new CIPEDSFile(Connector(_adapter));
            Assert.True(eds.HasEDSFile);
            Assert.Equal(new[] { "Filter Time", "RPI", "Mode" }, eds.GetAllParameters.Select(p => p.stParameterName));
            // The entry over three lines; its enumeration from Enum3.
            Assert.Equal(new[] { "Off", "Normal", "Fast" }, eds.GetAllParameters[2].enumtypelist.Select(e => e.stEnumString));
            // Single requires the EDS to define exactly one connection; its sizes 4 and 8 and its
            // RPI 10 are compared as one array in O-to-T, T-to-O, RPI order.
            EthernetIPConnection connection = eds.ConnectionManager.GetAllConnections.Single();
            Assert.Equal("Exclusive Owner", connection.stConnectionName);
            Assert.Equal(new uint[] { 4, 8, 10 }, new[] { connection.uiOTSize, connection.uiTOSize, connection.uiRPI });

            CIPEDSFile slave = new CIPEDSFile(Connector(_slave));
            // The slave's supported types equal POLLED alone, and the polled connection's input
            // object is named Inputs.
            Assert.Equal(DeviceNetConnection.ConnectionType.POLLED, slave.IOInfo.SupportedConnectionTypes);
            Assert.Equal("Inputs", slave.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionType.POLLED).InputObject.stName);
        }

        [Fact]
        public void AnEditAfterRestoringTheDefaultsLeavesTheDefaultImage()
        {
            // After SetToDefault, the data image takes the second dictionary's bytes 1, 2 for key
            // 1.
            var usrPrm = new UsrPrmContainer(new System.Collections.Generic.Dictionary<int, byte[]> { { 1, new byte[] { 5, 6 } } },
                new System.Collections.Generic.Dictionary<int, byte[]> { { 1, new byte[] { 1, 2 } } }, false);
            usrPrm.SetToDefault();
            // Writing 9 into the restored image must not reach the defaults: the image becomes 9,
            // 2 while DefDataImage stays 1, 2, so the restore must not share the default arrays.
            usrPrm.DataImage[1][0] = 9;
            Assert.Equal(new byte[] { 9, 2 }, usrPrm.DataImage[1]);
            Assert.Equal(new byte[] { 1, 2 }, usrPrm.DefDataImage[1]);
        }

        [Fact]
        public void AnAssemblyOfAssembliesTakesTheirMembersOnceAndASizeWithoutMembersStays()
        {
            CIPEDSFile eds = new CIPEDSFile(Connector(_adapter));
            // Assem102 is made of Assem100 and Assem101: its members must equal theirs
            // concatenated in that order, each taken once, and its size must be 12.
            CIPAssembly both = eds.GetAssembly("Assem102");
            Assert.Equal(eds.GetAssembly("Assem100").AssemblyParameters.Concat(eds.GetAssembly("Assem101").AssemblyParameters), both.AssemblyParameters);
            Assert.Equal(12u, both.Size);
            // Assem103 lists no members, so the size of 2 it states is kept rather than being
            // summed from members.
            Assert.Equal(2u, eds.GetAssembly("Assem103").Size);
        }
    
        [Fact]
        public void AConnectionOfTheEDSIsSavedToTheAdaptersParametersAndReadBack()
        {
            // Taken for modification so that the connection added through the EtherNet/IP model is
            // written to this copy, which SetObject then stores.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _adapter);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single();
            new EthernetIPDevice(connector).AddConnection("Exclusive Owner");
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            // Read back through a fresh read of the stored object, so the assertions see the saved
            // parameters rather than the modified copy.
            IConnector stored = Connector(_adapter);
            EthernetIPConnection connection = (EthernetIPConnection)new EthernetIPDevice(stored).ReadAllConnectionsFromConfig(stored).Cast<object>().Single();
            Assert.Equal("Exclusive Owner", connection.stConnectionName);
            Assert.Equal(new uint[] { 4, 8 }, new[] { connection.uiOTSize, connection.uiTOSize });
            // The stored connection keeps the EDS sizes 4 and 8 and a point-to-point O-to-T type.
            Assert.Equal(ConnectionType.POINT2POINT, connection.OTConnectionType);
        }

        [Fact]
        public void AnRPIEditAfterADeletedConnectionStillRebuildsTheMappingOnSave()
        {
            // Below the ELREVIA scanner (0000 100B) a connection maps to one input array.
            string stScanner = Path.Combine(_folder, "ELREVIA.devdesc.xml");
            // Copies the scanner description with its device identification text replaced, making
            // the scanner one of the kind named above; the copy lives in the project folder and is
            // deleted with it.
            File.WriteAllText(stScanner, File.ReadAllText(Path.Combine(DataFolder, "Scanner.devdesc.xml")).Replace("0000 04D2 0000 0001", "0000 100B"));
            // Builds a second scanner from that copy at the project root and adds another adapter
            // below it.
            Guid adapter = AddDevice(SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescription(stScanner), "ELREVIA", -1), "Adapter2", "Adapter.devdesc.xml");
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, adapter);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single();
            var device = new EthernetIPDevice(connector);
            device.AddConnection("Exclusive Owner");
            // Reading the configuration twice and joining the lists yields two connections with
            // the same settings; both get an RPI of 10 before they are saved and mapped.
            ArrayList two = device.ReadAllConnectionsFromConfig(connector);
            two.AddRange(device.ReadAllConnectionsFromConfig(connector));
            foreach (EthernetIPConnection each in two)
                each.uiRPI = 10;
            device.SaveAllConnectionsToConfig(connector, two);
            // Mapping after saving creates one input array per connection, so the channel after
            // the first input channel exists before the editor is opened.
            device.CreateConnectionMapping(connector, two);
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            Assert.True(Connector(adapter).HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + 1));

            _frame.Show();
            DeviceEditorView view = Open(adapter);
            ConnectionEditorPage page = view.Pages.OfType<ConnectionEditorPage>().Single();
            ((TabControl)page.Parent.Parent).SelectedTab = (TabPage)page.Parent;
            var tree = (TreeTableView)page.Controls.Find("_ConnectionTree", true).Single();
            // Selects the second connection node and removes it with the page's delete button,
            // leaving one connection.
            tree.Nodes[1].Selected = true;
            ((Button)page.Controls.Find("_btDelete", true).Single()).PerformClick();
            // Starting and ending an edit of column 1 on the remaining connection makes an edit
            // after the delete; Save must then rebuild the mapping from the one connection left.
            tree.Nodes[0].BeginEdit(1);
            tree.Nodes[0].EndEdit(1, false);
            view.Save(true);

            IConnector stored = Connector(adapter);
            // After saving, one connection is stored and only the first input channel remains; the
            // deleted connection's channel must be gone.
            Assert.Single(new EthernetIPDevice(stored).ReadAllConnectionsFromConfig(stored));
            Assert.True(stored.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL));
            Assert.False(stored.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + 1));
        }
    }
}
