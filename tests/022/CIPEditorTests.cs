/*
 * Builds a project with an EtherNet/IP scanner holding one adapter and a separate DeviceNet slave
 * at the top level. It checks which CIP editor pages open on them, what their EDS files yield and
 * how a connection is stored. Setup runs engine, folder, project, frame, then devices; Dispose
 * detaches the frame, closes the project and deletes the folder. Connector reads the stored state
 * of a device that has exactly one connector.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
        static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(CIPEditorTests).Assembly.Location), "022", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "022-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();
        /// <summary>
        /// The slave is added with Guid.Empty as parent, so it does not sit below the scanner.
        /// </summary>
        readonly Guid _scanner, _adapter, _slave;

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

        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(Path.Combine(DataFolder, stDescription));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        IConnector Connector(Guid device)
        {
            // Single throws unless the device has exactly one connector, which both the adapter
            // and the slave descriptions are expected to meet.
            return ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, device).Object).Connectors.Cast<IConnector>().Single();
        }

        DeviceEditorView Open(Guid device)
        {
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, device), Guid.Empty, null);
            // Pending Windows messages run before the view's pages are checked.
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        [Fact]
        public void TheCIPEditorOpensWithItsPagesOnAnAdapterAndASlaveInTheFrame()
        {
            _frame.Show();
            DeviceEditorView adapter = Open(_adapter);
            var editor = Assert.IsType<CIPTargetEditorBase>(adapter.ConnectorEditors.Single());
            Assert.IsType<EthernetIPDevice>(editor.device);
            // The comparison is ordered, so a change in page order fails the test as well as a
            // missing page.
            Assert.Equal(new[] { typeof(TargetEditorPage), typeof(ConnectionEditorPage), typeof(AssemblyEditorPage), typeof(ParameterEditorPage) },
                adapter.Pages.Select(page => page.GetType()));

            DeviceEditorView slave = Open(_slave);
            Assert.IsType<DeviceNetDevice>(Assert.IsType<CIPTargetEditorBase>(slave.ConnectorEditors.Single()).device);
            // The DeviceNet slave gets only the connection and parameter pages, with a
            // DeviceNetDevice behind the same editor base type.
            Assert.Equal(new[] { typeof(ConnectionEditorPage), typeof(ParameterEditorPage) }, slave.Pages.Select(page => page.GetType()));
        }

        [Fact]
        public void TheEDSFilesOfTheDevicesAreRead()
        {
            CIPEDSFile eds = new CIPEDSFile(Connector(_adapter));
            Assert.True(eds.HasEDSFile);
            // An ordered comparison: the three parameters must come back in this sequence.
            Assert.Equal(new[] { "Filter Time", "RPI", "Mode" }, eds.GetAllParameters.Select(p => p.stParameterName));
            // The entry over three lines; its enumeration from Enum3.
            Assert.Equal(new[] { "Off", "Normal", "Fast" }, eds.GetAllParameters[2].enumtypelist.Select(e => e.stEnumString));
            EthernetIPConnection connection = eds.ConnectionManager.GetAllConnections.Single();
            Assert.Equal("Exclusive Owner", connection.stConnectionName);
            // Sizes of the originator-to-target and target-to-originator data, then the RPI, as
            // the EDS gives them for this connection.
            Assert.Equal(new uint[] { 4, 8, 10 }, new[] { connection.uiOTSize, connection.uiTOSize, connection.uiRPI });

            CIPEDSFile slave = new CIPEDSFile(Connector(_slave));
            // Compared for equality, so the slave's EDS must support POLLED and no other
            // connection type.
            Assert.Equal(DeviceNetConnection.ConnectionType.POLLED, slave.IOInfo.SupportedConnectionTypes);
            Assert.Equal("Inputs", slave.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionType.POLLED).InputObject.stName);
        }

        [Fact]
        public void AnAssemblyOfAssembliesTakesTheirMembersOnceAndASizeWithoutMembersStays()
        {
            CIPEDSFile eds = new CIPEDSFile(Connector(_adapter));
            CIPAssembly both = eds.GetAssembly("Assem102");
            // Assem102's parameters are those of Assem100 followed by those of Assem101, each
            // taken once, and its size comes out as 12.
            Assert.Equal(eds.GetAssembly("Assem100").AssemblyParameters.Concat(eds.GetAssembly("Assem101").AssemblyParameters), both.AssemblyParameters);
            Assert.Equal(12u, both.Size);
            // Assem103 has no member assemblies and keeps its size of 2.
            Assert.Equal(2u, eds.GetAssembly("Assem103").Size);
        }
    
        [Fact]
        public void AConnectionOfTheEDSIsSavedToTheAdaptersParametersAndReadBack()
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _adapter);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single();
            // Adding the EDS connection by name changes the connector of the object taken for
            // modification; SetObject then stores it.
            new EthernetIPDevice(connector).AddConnection("Exclusive Owner");
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            IConnector stored = Connector(_adapter);
            // A fresh EthernetIPDevice reads the connection back from the stored connector's
            // configuration; Single requires exactly one.
            EthernetIPConnection connection = (EthernetIPConnection)new EthernetIPDevice(stored).ReadAllConnectionsFromConfig(stored).Cast<object>().Single();
            Assert.Equal("Exclusive Owner", connection.stConnectionName);
            // The sizes match those of the EDS connection, and the originator-to-target side is
            // point to point.
            Assert.Equal(new uint[] { 4, 8 }, new[] { connection.uiOTSize, connection.uiTOSize });
            Assert.Equal(ConnectionType.POINT2POINT, connection.OTConnectionType);
        }
    }
}
