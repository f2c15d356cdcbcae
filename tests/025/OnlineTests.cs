/*
 * Runs PROFINET scans, record services, alarm services and dialog commands against a simulated PLC
 * reached through the local gateway driver. The constructor initializes the engine and creates a
 * project in a new temporary folder. It registers a gateway and adds a PLC addressed to the
 * simulated device's default address, with a controller under it. It then plugs one station into
 * that PLC's network. Tests either build ProfinetServices that name the controller and a station's
 * IP address, or select a node and run a command whose modal dialog a timer answers. The simulated
 * PLC is found by address rather than created, so Dispose clears its stations and removes the
 * gateway before closing the project and deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using Xunit;

namespace Tests.P025
{
    /// <summary>
    /// The online jobs against the simulated controller behind the local gateway: a PLC with a
    /// PROFINET controller below it, and a station on the controller's network.
    /// </summary>
    [Collection("Projects of the engine")]
    public class OnlineTests : IDisposable
    {
        /// <summary>
        /// Structured view whose nodes are put into the project's selection before a command runs.
        /// </summary>
        static readonly Guid SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        /// <summary>
        /// A fresh folder for each test instance, so projects of different tests never share files;
        /// Dispose deletes it.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "025-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly IGateway _gateway;
        /// <summary>
        /// The simulated device the gateway reaches at its default address; it is not created per
        /// test, so stations added to it must be removed in Dispose.
        /// </summary>
        readonly SimulatedDevice _plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
        /// <summary>
        /// Vendor 0x1234 and device 0x0001 give the type ID "0x1234_0x0001" that the scans report.
        /// </summary>
        readonly SimulatedProfinetStation _station = new SimulatedProfinetStation("io-1", new byte[] { 0, 1, 2, 3, 4, 5 })
        {
            IPAddress = new byte[] { 192, 168, 0, 10 },
            SubnetMask = new byte[] { 255, 255, 255, 0 },
            VendorId = 0x1234,
            DeviceId = 0x0001
        };
        /// <summary>
        /// Only the controller's object GUID is kept; the Controller property reads the object
        /// again each time it is needed.
        /// </summary>
        readonly Guid _controller;

        public OnlineTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            var onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            // The gateway is named for these tests and removed in Dispose.
            _gateway = onlineMgr.AddGateway("Tests025", driver.DriverGuid, driver.CreateParams());
            var plc = GenericDeviceObject.FromDescriptionText(ProfinetIOTests.PlcDescription, _folder);
            var settings = (DeviceCommunicationSettings)plc.CommunicationSettings;
            settings.Gateway = _gateway.GatewayGuid;
            // The address comes from the driver, so online calls through the PLC reach the
            // simulated device.
            settings.Address = driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS);
            // Guid.Empty as parent puts the PLC at the top of the project; the controller is then
            // added beneath it.
            Guid plcGuid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
            _controller = SystemInstances.ObjectMgr.AddObject(_project.Handle, plcGuid, Guid.NewGuid(),
                GenericDeviceObject.FromDescriptionText(ProfinetIOTests.ControllerDescription, _folder), "Controller", -1);
            // Slot 1 holds module ident 0x10 with submodule ident 0x11 in subslot 1, the values
            // the scan and alarm tests expect.
            _station.Plug(1, 0x10, 1, 0x11);
            _plc.ProfinetStations.Add(_station);
        }

        public void Dispose()
        {
            // Stations go first, since the simulated device outlives this test.
            _plc.ProfinetStations.Clear();
            ((IOnlineManager3)SystemInstances.OnlineMgr).RemoveGateway(_gateway.GatewayGuid);
            _project.Close();
            Directory.Delete(_folder, true);
        }

        IDeviceObject Controller
        {
            get { return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _controller).Object; }
        }

        ProfinetServices Service(byte[] ipAddress)
        {
            // The station is addressed by its IP converted from the four bytes, and reached
            // through the controller named by MasterGuid.
            return new ProfinetServices { MasterGuid = _controller, SlaveAddress = IPTool.ConvertIPBytes(ipAddress) };
        }

        [Fact]
        public void AScanAsksTheControllerForTheStationsOnItsNetwork()
        {
            // A second station with no IP address set and nothing plugged.
            _plc.ProfinetStations.Add(new SimulatedProfinetStation("io-2", new byte[] { 0, 1, 2, 3, 4, 6 }) { VendorId = 0x1234, DeviceId = 2 });

            List<PNScanInfo> stations = new DeviceScanner().Scan(Controller);

            // Both stations are returned, in the order they were added.
            Assert.Equal(new[] { "io-1", "io-2" }, stations.Select(s => s.StationName).ToArray());
            PNScanInfo first = stations[0];
            Assert.Equal(new byte[] { 192, 168, 0, 10 }, first.IPAddress);
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, first.Mac);
            // The type ID is the vendor and device IDs, each written as four hexadecimal digits
            // and joined by an underscore.
            Assert.Equal("0x1234_0x0001", DevicePNIOScanFactory.CreateDeviceID(first.iVendorId, first.iProductID));
            var slot = first.IdentData.APIs.Single().slots.Single();
            Assert.Equal(0x10u, slot.moduleIdentNr);
            Assert.Equal(0x11u, slot.subslots.Single().submoduleIdentNr);
            // io-2 has nothing plugged and gets no identification data.
            Assert.Null(stations[1].IdentData);
        }

        [Fact]
        public void TheDeviceScanOfTheControllerListsItsStationsThroughThePROFINETScanner()
        {
            // The scan is a shared instance, so the finally block below undoes everything this
            // test sets on it.
            var scan = PELTELOR.ElreVia.DeviceScan.ScanDeviceFromTarget.Instance;
            // The factory's instance for the controller, as the device scan takes it.
            scan.Factory = ((PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory3)ComponentManager.Singleton.CreateInstance(new Guid("{3ABF5ACD-9882-4453-8DB0-DF53866F9F8D}"))).GetInstance(_project.Handle, _controller);
            try
            {
                var device = scan.ScanDevices(Controller, 80).Single();
                Assert.Equal("0x1234_0x0001", device.DeviceType);
                // The first four parameters are the station name, the MAC with colons, the IP
                // address and the subnet mask.
                Assert.Equal(new[] { "io-1", "00:01:02:03:04:05", "192.168.0.10", "255.255.255.0" },
                    device.AdditionalParams.Select(p => p.stValue).Take(4).ToArray());
            }
            finally
            {
                // Disconnecting alone is not enough: the two fields below are also cleared, so
                // that no later scan reuses what this one reached.
                scan.Disconnect();
                scan.Factory = null;
                // The scan keeps the PLC it reached and its online device; other scans must not find them.
                foreach (string stField in new[] { "_plcidentification", "_dev" })
                    typeof(PELTELOR.ElreVia.DeviceScan.ScanDeviceFromTarget).GetField(stField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(scan, null);
            }
        }

        [Fact]
        public void AScanOfAControllerThatCannotBeReachedFails()
        {
            // A PLC that names no gateway.
            Guid plc = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(ProfinetIOTests.PlcDescription, _folder), "Offline", -1);
            Guid controller = SystemInstances.ObjectMgr.AddObject(_project.Handle, plc, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(ProfinetIOTests.ControllerDescription, _folder), "Controller2", -1);
            // A controller whose PLC has no gateway fails with OnlineManagerException, and so does
            // a null device.
            Assert.Throws<OnlineManagerException>(() => new DeviceScanner().Scan((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, controller).Object));
            Assert.Throws<OnlineManagerException>(() => new DeviceScanner().Scan(null));
        }

        /// <summary>Runs the command on the selected object, answering its dialog with the job and closing it.</summary>
        static void RunDialogCommand(IStandardCommand command, Action<Form> job)
        {
            // An exception thrown inside the tick would surface in the dialog's message loop; it
            // is kept here and rethrown once the command has returned.
            Exception failure = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Stop();
                try
                {
                    job(dialog);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                // The dialog is closed even when the job fails, or ExecuteBatch would never
                // return.
                dialog.Close();
            };
            timer.Start();
            // Shows the command's modal dialog and returns once the tick has closed it.
            command.ExecuteBatch(new string[0]);
            timer.Dispose();
            if (failure != null)
                throw failure;
        }

        [Fact]
        public void TheSlaveScanCommandShowsTheStationsOfTheSlavesType()
        {
            // A second station of the same vendor but device 2, which the command must leave out.
            _plc.ProfinetStations.Add(new SimulatedProfinetStation("other", new byte[] { 0, 1, 2, 3, 4, 6 }) { VendorId = 0x1234, DeviceId = 2 });
            // The slave is added under the controller from the converted GSDML description, so its
            // type is that of io-1.
            Guid slave = SystemInstances.ObjectMgr.AddObject(_project.Handle, _controller, Guid.NewGuid(),
                GenericDeviceObject.FromDescription(ProfinetIOTests.ConvertedDescription(_folder)), "TestIO", -1);
            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{18E1EC9D-B571-4cfb-9E3D-D94DD05B3F7F}"));
            ((PELTELOR.ElreVia.Core.Host.Project)_project).SelectedSVNodes = new[] { SystemInstances.ObjectMgr.GetStructuredView(_project.Handle, SVDEVICES).GetNode(slave) };
            try
            {
                // The command must be visible for this selection before it is run.
                Assert.True(command.IsVisible(true));
                string[] shown = null;
                RunDialogCommand(command, dialog =>
                {
                    var form = (DeviceScanForm)dialog;
                    // The Scan button sits in nested containers, so all controls are searched and
                    // the button is found by its resource text.
                    AllControls(form).OfType<Button>().Single(b => b.Text == ScanRes.ButtonScan).PerformClick();
                    // Station names are read from the children of the model's root node.
                    shown = Enumerable.Range(0, form.Model.Sentinel.ChildCount).Select(i => ((ScanTableNode)form.Model.Sentinel.GetChild(i)).ScanInfo.StationName).ToArray();
                });
                // Only the station of the slave's vendor and device.
                Assert.Equal(new[] { "io-1" }, shown);
            }
            finally
            {
                ((PELTELOR.ElreVia.Core.Host.Project)_project).SelectedSVNodes = new PELTELOR.ElreVia.Core.Objects.ISVNode[0];
            }
        }

        [Fact]
        public void TheTopologyCommandShowsTheStationsOnTheControllersNetwork()
        {
            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{0861B406-77E6-41CC-B686-CEB4B2C6DA61}"));
            ((PELTELOR.ElreVia.Core.Host.Project)_project).SelectedSVNodes = new[] { SystemInstances.ObjectMgr.GetStructuredView(_project.Handle, SVDEVICES).GetNode(_controller) };
            try
            {
                Assert.True(command.IsVisible(true));
                string[] shown = null;
                RunDialogCommand(command, dialog =>
                {
                    // The dialog scans when it is shown, then reads each station's port data.
                    Application.DoEvents();
                    var model = AllControls(dialog).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single().Model;
                    shown = Enumerable.Range(0, model.Sentinel.ChildCount)
                        .Select(i => ((PELTELOR.ElreVia.ProfinetIO.Topology.StationNode)model.Sentinel.GetChild(i)).TopoScanItem.slave.scanInfo.StationName).ToArray();
                });
                Assert.Equal(new[] { "io-1" }, shown);
            }
            finally
            {
                ((PELTELOR.ElreVia.Core.Host.Project)_project).SelectedSVNodes = new PELTELOR.ElreVia.Core.Objects.ISVNode[0];
            }
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth first, each control before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        [Fact]
        public void ARecordIsWrittenToTheStationAndReadBack()
        {
            RecordDataWriteCommand written = null;
            // The callback receives the command back with the bytes of the station's reply.
            Assert.True(new RecordDataWriteService(Service(_station.IPAddress)).WriteRecordData(
                new RecordDataWriteCommand { Slot = 1, Subslot = 1, Index = 0x10, WriteData = new byte[] { 0x81, 0x05 } }, cmd => written = cmd));
            // The reply is read in big-endian byte order.
            RecordDataWriteResponse response = RecordDataWriteResponse.Read(new ByteData(written.bytes, TargetByteOrder.BigEndian));
            Assert.Equal(0u, response.Status + response.Pnio);
            // The station keeps the written bytes under its own key for the slot, subslot and
            // index.
            Assert.Equal(new byte[] { 0x81, 0x05 }, _station.Records[SimulatedProfinetStation.RecordKey(0, 1, 1, 0x10)]);

            var results = new List<RecordDataReadResult>();
            var read = new RecordDataReadService(Service(_station.IPAddress));
            // Index 0x10 was just written; 0x11 never was.
            foreach (ushort usIndex in new ushort[] { 0x10, 0x11 })
                Assert.True(read.ReadRecordData(new RecordDataReadCommand { Slot = 1, Subslot = 1, Index = usIndex }, results.Add));
            // An address with no station still returns true; the failure is reported in the
            // result, not by the return value.
            Assert.True(new RecordDataReadService(Service(new byte[] { 192, 168, 0, 99 })).ReadRecordData(new RecordDataReadCommand { Slot = 1, Subslot = 1, Index = 0x10 }, results.Add));

            // Results arrive in the order of the reads.
            Assert.False(results[0].error);
            Assert.Equal(new byte[] { 0x81, 0x05 }, results[0].recordData.Bytes);
            // A record the station does not hold: its PNIO status; a station not on the network: the stack's.
            Assert.Equal(0xDE80B000u, results[1].header.Pnio);
            Assert.True(results[1].error);
            Assert.Equal(0xC00C0032u, results[2].header.Status);
            Assert.True(results[2].error);
        }

        [Fact]
        public void ARecordReadThatCannotBeSentReportsItsFailure()
        {
            // A service that names no controller sends nothing.
            var results = new List<RecordDataReadResult>();
            // With no controller named, the read returns false but still hands one result, marked
            // as an error, to the callback.
            Assert.False(new RecordDataReadService(new ProfinetServices()).ReadRecordData(new RecordDataReadCommand { Slot = 1, Subslot = 1, Index = 0x10 }, results.Add));
            Assert.True(results.Single().error);
        }

        [Fact]
        public void TheStationsAlarmsAreReadAndAcknowledged()
        {
            _station.Alarms.Add(new SimulatedProfinetStation.Alarm { Time = new DateTime(2024, 1, 1), Slot = 1, Subslot = 1, AlarmType = 1, Specifier = 0x0801, UserStructIdentifier = 0x8000, Data = new byte[] { 1, 2 } });
            ProfinetServices service = Service(_station.IPAddress);
            // Subslot 0 on slot 1 still returns the alarm raised on subslot 1.
            var diag = new GetDiagCommand { Slot = 1, Subslot = 0 };
            Assert.True(service.SendGetDiagService(diag, null));
            AlarmNotification alarm = diag.Alarms.Single();
            Assert.Equal(new DateTime(2024, 1, 1), alarm.AlarmTime);
            // The submodule ident comes from the plugged submodule, since the alarm itself does
            // not carry it.
            Assert.Equal(0x11u, alarm.SubmoduleIdent);
            Assert.Equal(new byte[] { 1, 2 }, alarm.AlarmData);

            // Acknowledging removes the alarm from the station.
            Assert.True(service.SendAckDiagService(new AckDiagCommand { Slot = 1, Subslot = 1 }, null));
            Assert.Empty(_station.Alarms);
            // The same command is sent again; its alarm list then comes back empty.
            Assert.True(service.SendGetDiagService(diag, null));
            Assert.Empty(diag.Alarms);
            // The service is closed after its last call.
            service.CloseService();
        }

        [Fact]
        public void AnAlarmsSpecifierTellsTheSubmodulesDiagnosisStateApartFromTheARs()
        {
            // Sequence number 1 and bit 13, the submodule's diagnosis state; bit 15 would be the AR's.
            _station.Alarms.Add(new SimulatedProfinetStation.Alarm { Time = new DateTime(2024, 1, 1), Slot = 1, Subslot = 1, AlarmType = 1, Specifier = 0x2001, UserStructIdentifier = 0x8000, Data = new byte[] { 1, 2 } });
            ProfinetServices service = Service(_station.IPAddress);
            var diag = new GetDiagCommand { Slot = 1, Subslot = 0 };
            Assert.True(service.SendGetDiagService(diag, null));
            service.CloseService();
            // The raw specifier from the alarm is split into its fields.
            var specifier = new AlarmSpecifier(diag.Alarms.Single().AlarmSpecifier);
            Assert.Equal(new[] { true, false }, new[] { specifier.SubmoduleDiagnosisState, specifier.ARDiagnosisState });
        }

        [Fact]
        public void AStationIsNominatedByItsMacAndResetToItsFactorySettings()
        {
            // The station is found by its MAC, so its current name and address do not matter.
            var nominate = new DeviceNominateCommand { StationName = "io-new", IPAddress = new byte[] { 192, 168, 0, 20 }, SubnetMask = new byte[] { 255, 255, 0, 0 }, MAC = _station.Mac };
            ProfinetServices service = Service(_station.IPAddress);
            Assert.True(service.SendNominateService(nominate, null));
            // A service result of 0 marks success; the station then takes the new name, address
            // and mask.
            Assert.Equal(0, nominate.serviceResult);
            Assert.Equal("io-new", _station.StationName);
            Assert.Equal(new byte[] { 192, 168, 0, 20 }, _station.IPAddress);
            Assert.Equal(new byte[] { 255, 255, 0, 0 }, _station.SubnetMask);

            // The reset also finds the station by MAC and clears its name and IP address.
            var reset = new ResetFactorySettingsCommand { Mac = _station.Mac };
            Assert.True(service.SendResetFactorySettingsService(reset, null));
            service.CloseService();
            Assert.Equal(0u, reset.errorCode);
            Assert.Equal("", _station.StationName);
            Assert.Equal(new byte[4], _station.IPAddress);
        }
    }
}
