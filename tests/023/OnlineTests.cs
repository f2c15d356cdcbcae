/*
 * Runs the EtherCAT services against a simulated controller reached through a local gateway that
 * every test adds and removes again. The constructor points the PLC's communication settings at
 * that gateway and at the simulated controller's address, builds the master and the slave from the
 * shared descriptions, seeds the simulated slave with a two-byte object at 0x8000:1 and registers
 * it with the simulated PLC. Each test then calls one service for the project's slave and checks
 * either the state of the simulated slave (objects, files, EEPROM, mode) or what the service
 * returns. Dispose unregisters the slaves and the gateway before closing the project.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EditorPages;
using Xunit;

namespace Tests.P023
{
    /// <summary>
    /// The EtherCAT services against the simulated controller behind the local gateway: a PLC with
    /// an EtherCAT master below it, and a slave at address 1001 on the master's bus.
    /// </summary>
    [Collection("Projects of the engine")]
    public class OnlineTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "023-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly IGateway _gateway;
        readonly Guid _slave;
        /// <summary>
        /// The simulated controller is found at the same default address that the PLC's settings
        /// use below, so online calls from the project reach this object.
        /// </summary>
        readonly SimulatedDevice _plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
        /// <summary>
        /// The simulated slave at address 1001; it is registered with the controller in the
        /// constructor.
        /// </summary>
        readonly SimulatedEthercatSlave _device = new SimulatedEthercatSlave(1001);
        readonly EthercatService _services;

        public OnlineTests()
        {
            SystemInstances.Engine.Initialize();
            // The system instance is cast to EthercatService to call the CoE, FoE, EEPROM and mode
            // services.
            _services = (EthercatService)ComponentManager.Singleton.GetSystemInstance<IEtherCATServices>();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            var onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
            // Single throws unless exactly one registered driver has the local gateway driver's
            // GUID.
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            _gateway = onlineMgr.AddGateway("Tests023", driver.DriverGuid, driver.CreateParams());
            var plc = GenericDeviceObject.FromDescriptionText(
                // The identity of the simulated controller.
                "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 1234</Id><Version>3.5.15.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name>PLC</Name></DeviceInfo></Device></DeviceDescription>", _folder);
            // The cast to the concrete settings type is what allows the gateway and the address to
            // be set.
            var settings = (DeviceCommunicationSettings)plc.CommunicationSettings;
            settings.Gateway = _gateway.GatewayGuid;
            settings.Address = driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS);
            Guid plcGuid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
            Guid master = AddDevice(plcGuid, "EtherCAT_Master", "Master.devdesc.xml");
            _slave = AddDevice(master, "Slave", "Slave.devdesc.xml");
            // Only subindex 1 of 0x8000 is seeded, with two bytes; the write test relies on it
            // existing, and the abort test relies on subindex 2 being absent.
            _device.Objects[SimulatedEthercatSlave.ObjectKey(0x8000, 1)] = new byte[2];
            // The slave is registered last, once the project that refers to it is complete.
            _plc.EthercatSlaves.Add(_device);
        }

        public void Dispose()
        {
            // The simulated controller is found again by the next test instance, so its slaves
            // must be cleared or they would pile up.
            _plc.EthercatSlaves.Clear();
            ((IOnlineManager3)SystemInstances.OnlineMgr).RemoveGateway(_gateway.GatewayGuid);
            _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(Path.Combine(EthercatTests.DataFolder, stDescription));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>
        /// Read again on every access, so each use sees the stored slave.
        /// </summary>
        IDeviceObject Slave
        {
            get { return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _slave).Object; }
        }

        static byte[] Bytes(int nCount)
        {
            // Values are i × 7 truncated to a byte, for example i = 40 gives 280, stored as 24;
            // the pattern repeats only every 256 bytes, so misplaced packets change the data.
            return Enumerable.Range(0, nCount).Select(i => (byte)(i * 7)).ToArray();
        }

        [Fact]
        public void AnSdoIsWrittenToTheSlaveAndReadBackInPackets()
        {
            // 300 bytes go in two packets each way.
            byte[] value = Bytes(300), read;
            uint uiAbortCode;
            // The write is checked in the simulated slave's storage first, then read back through
            // the service, so both directions are covered.
            Assert.True(_services.CoE_SdoWrite(Slave, 0x8000, 1, value, out uiAbortCode));
            Assert.Equal(value, _device.Objects[SimulatedEthercatSlave.ObjectKey(0x8000, 1)]);
            Assert.True(_services.CoE_SdoRead(Slave, 0x8000, 1, out read, out uiAbortCode));
            Assert.Equal(value, read);
            Assert.Equal(0u, uiAbortCode);
        }

        [Fact]
        public void AnObjectTheSlaveDoesNotHoldIsAnsweredWithItsAbortCode()
        {
            byte[] read;
            uint uiAbortCode;
            Assert.False(_services.CoE_SdoRead(Slave, 0x9000, 0, out read, out uiAbortCode));
            // The abort code is the one the simulated slave answers with, and read is an empty
            // array rather than null once the slave has answered.
            Assert.Equal(0x06020000u, uiAbortCode);
            Assert.Empty(read);
            // Subindex 2 of 0x8000 was never seeded, so the write is refused with a different
            // abort code.
            Assert.False(_services.CoE_SdoWrite(Slave, 0x8000, 2, new byte[] { 1 }, out uiAbortCode));
            Assert.Equal(0x06090011u, uiAbortCode);
        }

        [Fact]
        public void AFileIsDownloadedToTheSlaveAndUploadedBack()
        {
            // 1500 bytes are sent to the slave and must arrive unchanged under the file name.
            byte[] file = Bytes(1500), read;
            string stError;
            Assert.True(_services.FoEDownload(null, Slave, 0, "firmware.bin", file, out stError, null));
            Assert.Equal(file, _device.Files["firmware.bin"]);
            Assert.True(_services.FoEUpload(null, Slave, 0, "firmware.bin", out read, out stError, null));
            Assert.Equal(file, read);

            // A file the slave does not hold: FoE error 1.
            Assert.False(_services.FoEUpload(null, Slave, 0, "missing.bin", out read, out stError, null));
            // The error text is the string resource for FoE error 1, not a generic failure
            // message.
            Assert.Equal(Strings.ErrorECATFoE_1, stError);
        }

        [Fact]
        public void TheEepromIsWrittenAndVerifiedByReadingItBack()
        {
            byte[] content = Bytes(600);
            string stError;
            // On success stError is the empty string, not null.
            Assert.True(_services.EEpromDownload(null, Slave, content, out stError, null));
            Assert.Equal(string.Empty, stError);
            Assert.Equal(content, _device.Eeprom);
        }

        [Fact]
        public void TheOperationModeIsSetOnTheSlave()
        {
            // SetOpMode returns nothing, so its effect is checked on the simulated slave's mode.
            _services.SetOpMode(null, Slave, EtcOpModes.SAVEOP);
            Assert.Equal(EtcOpModes.SAVEOP, _device.OpMode);
        }

        [Fact]
        public void ADiagnosisMessageWithoutParametersIsShownInTheHistory()
        {
            // Subindex 0: the highest subindex; 1: one message; 2: the newest at 6, a code and a
            // zero time stamp in 16 bytes, no parameters.
            byte[][] header = { new byte[] { 6 }, new byte[] { 1 }, new byte[] { 6 }, new byte[] { 0 } };
            for (byte i = 0; i < header.Length; i++)
                _device.Objects[SimulatedEthercatSlave.ObjectKey(0x10F3, i)] = header[i];
            // The message at subindex 6 is the code 0x8001 as four bytes from BitConverter
            // followed by 12 zero bytes, 16 bytes in all with no parameters.
            _device.Objects[SimulatedEthercatSlave.ObjectKey(0x10F3, 6)] = BitConverter.GetBytes(0x8001u).Concat(new byte[12]).ToArray();
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                frame.Show();
                var view = (DeviceEditorView)frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _slave), Guid.Empty, null);
                Application.DoEvents();
                var editor = (EthercatSlaveConnectorEditor)view.ConnectorEditors.Single();
                // The history page is not among the slave's default pages, so it is built by hand
                // and given the editor, the view as frame and the connector id.
                var page = new EtherCATDiagHistoryPage { Editor = editor, ConnectorEditorFrame = view, ConnectorId = editor.ConnectorId };
                page.Reload();
                // UpdateHistory and _liNodes are private and are reached by reflection; if either
                // is renamed, the lookup returns null and the test throws.
                typeof(EtherCATDiagHistoryPage).GetMethod("UpdateHistory", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
                var nodes = (System.Collections.ICollection)typeof(EtherCATDiagHistoryPage).GetField("_liNodes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                // One node for the single message in the slave's history.
                Assert.Equal(1, nodes.Count);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }
    }
}
