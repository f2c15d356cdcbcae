/*
 * Tests the EtherCAT part against a project built per test: a PLC device defined inline, an
 * EtherCAT master below it and a slave below the master, the latter two from the 023 data folder.
 * Components are created by type GUID through the component manager. The tests check which editor,
 * scan, profile, update and catalogue factories claim the master or slave, open the editors in a
 * frame, read and write sync manager and FMMU parameters, convert ESI files into device
 * descriptions and add a slave from one. They also exercise helpers for distributed-clock cycle
 * times, the printf-style formatter, diagnosis messages, the export's master settings and the
 * startup parameter model. Dispose clears EtherCAT messages from the shared storage, closes the
 * project and deletes its folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EL6224;
using PELTELOR.ElreVia.Ethercat.ModularDevice;
using Xunit;
using PDO = PELTELOR.ElreVia.Ethercat.ModularDevice.PDO;

namespace Tests.P023
{
    /// <summary>The EtherCAT editors, scanner, profiles and services on a master and a slave of a project.</summary>
    [Collection("Projects of the engine")]
    public class EthercatTests : IDisposable
    {
        /// <summary>
        /// Resolves to the 023/Data folder beside the built test assembly.
        /// </summary>
        internal static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(EthercatTests).Assembly.Location), "023", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "023-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Guid _master, _slave;

        public EthercatTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // The PLC is built from inline description text with type 4096 and no connector; the
            // master goes below it and the slave below the master, so the slave's parent chain
            // reaches the PLC.
            var plc = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>PLC</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name>PLC</Name></DeviceInfo></Device></DeviceDescription>", _folder);
            Guid plcGuid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
            _master = AddDevice(plcGuid, "EtherCAT_Master", "Master.devdesc.xml");
            _slave = AddDevice(_master, "Slave", "Slave.devdesc.xml");
        }

        /// <summary>
        /// Clears the EtherCAT message category first, because message storage is engine state that
        /// outlives the project, then closes the project and removes its folder.
        /// </summary>
        public void Dispose()
        {
            SystemInstances.MessageStorage.ClearMessages(EtherCATMessageCategory.Instance);
            _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(Path.Combine(DataFolder, stDescription));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        IDeviceObject Read(Guid device)
        {
            return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, device).Object;
        }

        /// <summary>
        /// Takes the first connector, so unlike a Single check it also accepts devices with more
        /// than one.
        /// </summary>
        static IConnector Connector(IDeviceObject device)
        {
            return device.Connectors.Cast<IConnector>().First();
        }

        static T Create<T>(string stGuid)
        {
            return Assert.IsAssignableFrom<T>(ComponentManager.Singleton.CreateInstance(new Guid(stGuid)));
        }

        [Fact]
        public void TheEditorFactoriesPickTheEtherCATEditorsByConnectorType()
        {
            // The factory returns 1000 for both master and slave connectors, and Create returns
            // the master or the slave editor according to the connector.
            var factory = Create<IConnectorEditorFactory>("{A1ADFFA9-28CB-44d1-9528-C0F208F82EF3}");
            IDeviceObject master = Read(_master), slave = Read(_slave);
            Assert.Equal(1000, factory.GetMatch(master, Connector(master)));
            Assert.Equal(1000, factory.GetMatch(slave, Connector(slave)));
            Assert.IsType<EthercatMasterConnectorEditor>(factory.Create(master, Connector(master), null));
            Assert.IsType<EthercatSlaveConnectorEditor>(factory.Create(slave, Connector(slave), null));

            // The IO-Link terminal's and the safety connector's editors want other module types.
            Assert.Equal(-1, Create<IConnectorEditorFactory>("{6AC51038-26C6-45cf-AE84-8BAD4908AB05}").GetMatch(slave, Connector(slave)));
            Assert.Equal(-1, Create<IConnectorEditorFactory>("{08B707CA-9525-4a82-B9AA-AB030F3A4CA7}").GetMatch(slave, Connector(slave)));
        }

        [Fact]
        public void TheMasterAndSlaveEditorsOpenInTheFrame()
        {
            // This frame is attached only for this test and detached in finally, so a failing
            // assertion still leaves the engine without it and disposes it.
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                frame.Show();
                var master = Assert.IsType<DeviceEditorView>(frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _master), Guid.Empty, null));
                // Lets queued window messages from the opening be handled before the view is
                // inspected.
                Application.DoEvents();
                Assert.IsType<EthercatMasterConnectorEditor>(master.ConnectorEditors.Single());
                // The master's view has exactly one page.
                Assert.IsType<EthercatMasterEditorPage>(master.Pages.Single());

                // The master does not configure itself automatically: the slave shows the full PDO mapping.
                var slave = Assert.IsType<DeviceEditorView>(frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _slave), Guid.Empty, null));
                Application.DoEvents();
                Assert.IsType<EthercatSlaveConnectorEditor>(slave.ConnectorEditors.Single());
                // The slave's four pages must appear in this order: process data, SDO, CoE online,
                // then online.
                Assert.Equal(new[] { typeof(EthercatProcessDataPage), typeof(EtherCATSDOPage), typeof(EtherCATCoEOnline), typeof(EtherCATOnlinePage) },
                    slave.Pages.Select(page => page.GetType()));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void SyncManagersAndFMMUsAreReadFromTheSlaveParametersAndWrittenBack()
        {
            IConnector connector = Connector(Read(_slave));
            // The slave's parameters describe two sync managers, at 0x1000 with length 2 and at
            // 0x1100 with length 4, with types 3 and 4 in that order.
            ETCStructSyncChannel[] syncs = SyncManager.GetSyncManagersFromDevice(connector);
            Assert.Equal(new uint[] { 0x1000, 0x1100 }, syncs.Select(s => s.uiPhysStartAdr));
            Assert.Equal(new uint[] { 2, 4 }, syncs.Select(s => s.uiLength));
            Assert.Equal(new byte[] { 3, 4 }, syncs.Select(s => s.byType));

            // There is exactly one FMMU, starting at physical address 0x1000 with end bit 7.
            ETCStructMMUChannel fmmu = FMMU.GetFMMUsFromDevice(connector).Single();
            Assert.Equal(0x1000u, fmmu.uiPhysStartAdr);
            Assert.Equal(7, fmmu.byEndBit);
            // Setting a global start address of 0x10800 and writing the FMMU back at index 0 must
            // change what the next read returns.
            fmmu.dwGlobStartAdr = 0x10800;
            FMMU.EditFMMUInDevice(fmmu, 0, connector);
            Assert.Equal(0x10800u, FMMU.GetFMMUsFromDevice(connector).Single().dwGlobStartAdr);

            // A device without those parameters has none.
            Assert.Empty(SyncManager.GetSyncManagersFromDevice(Connector(Read(_master))));
            // For the master, which lacks those parameters, the FMMU count is 0.
            Assert.Equal(0, FMMU.GetNumberofFMMUs(Connector(Read(_master))));
        }

        [Fact]
        public void TheScannerOffersTheMasterAndTakesAnAliasAddressAboveZero()
        {
            // Enabled answers true for the master type and false for the slave type, and sets
            // bMatch to true in both cases.
            var scanner = Create<EthercatScanFactory>("{22322356-DEF0-4f19-9298-98C81345039B}");
            bool bMatch;
            Assert.True(scanner.Enabled(ETCConstants.MASTER_TYPE, out bMatch));
            Assert.True(bMatch);
            Assert.False(scanner.Enabled(ETCConstants.SLAVE_TYPE, out bMatch));
            Assert.True(bMatch);
            // GetMatch answers false for 15.
            Assert.False(scanner.GetMatch(15));

            // CheckInput answers whether the input is rejected.
            Assert.False(scanner.CheckInput(null, "1001"));
            // The alias must be above zero, so 0 is rejected, as is the non-numeric x, while 1001
            // is accepted.
            Assert.True(scanner.CheckInput(null, "0"));
            Assert.True(scanner.CheckInput(null, "x"));
        }

        [Fact]
        public void AnEmptyModuleSlotOfAScannedSlaveIsLeftOutOfTheScanTree()
        {
            // A slave that no description matches, then a module of product 0 that is dropped.
            var scanner = Create<EthercatScanFactory>("{22322356-DEF0-4f19-9298-98C81345039B}");
            // The slave's vendor and product match no description because the EtherCAT slave
            // catalogue is replaced below; the module leaves uiProductID at its default of 0.
            var slave = new PELTELOR.ElreVia.DeviceScan.ScannedDevice { iDeviceType = ETCConstants.SLAVE_TYPE, DeviceType = "Coupler", uiVendorId = 2, uiProductID = 0x44C2C52 };
            var module = new PELTELOR.ElreVia.DeviceScan.ScannedDevice { iDeviceType = ETCConstants.MODULE_TYPE, DeviceType = "Slot", uiVendorId = 2 };
            // Replaces a static catalogue with an empty list; tests in one xUnit collection run
            // one at a time, so this does not race with the other project tests.
            PELTELOR.ElreVia.LogicObject.DevDescFilter.EthercatSlaves = new PELTELOR.ElreVia.Utilities.LList<IDeviceDescription>();
            var tree = scanner.ScanDevicesToTree(new System.Collections.Generic.List<PELTELOR.ElreVia.DeviceScan.IScannedDevice> { slave, module });
            // The tree holds only the slave, the same instance that was passed in, and the
            // product-0 module is not added as its sub-device.
            Assert.Same(slave, tree.Single());
            Assert.Empty(slave.SubDevices);
        }

        [Fact]
        public void TheIOLinkProfileListsTheTerminalsProcessDataAndStartupObjects()
        {
            var factory = Create<IModularDeviceProfileFactory>("{C8D66277-913C-4fb3-BF6F-C5B6516ED982}");
            // The profile is built from the test slave; its PDOs must include 0x1A05, named
            // DeviceState Inputs Device.
            IModularDeviceProfile profile = factory.CreateProfile(Read(_slave));
            Assert.Contains(profile.PDOList.Cast<PDO>(), pdo => pdo.Index == 0x1A05 && pdo.Name == "DeviceState Inputs Device");
            // No IO-Link port modules are plugged in, so there are no startup objects of ports.
            Assert.Empty(profile.SDOList);
            // A null device gives an empty PDO list rather than an exception.
            Assert.Empty(factory.CreateProfile(null).PDOList);
        }

        [Fact]
        public void TheServicesAreTheSystemInstanceAndASlaveWithoutMasterAnswersNothing()
        {
            // The system instance behind the services interface is the EthercatService class.
            var services = Assert.IsType<EthercatService>(ComponentManager.Singleton.GetSystemInstance<IEtherCATServices>());
            byte[] byData;
            uint uiAbortCode;
            // An SDO read of index 0x1000, subindex 0, on the master returns false with null data
            // and abort code 0.
            Assert.False(services.CoE_SdoRead(Read(_master), 0x1000, 0, out byData, out uiAbortCode));
            Assert.Null(byData);
            Assert.Equal(0u, uiAbortCode);
        }

        [Fact]
        public void TheParameterUpdateAndTheConverterFactoryServeEtherCATSlaves()
        {
            var update = Create<IUpdateDeviceParametersFactory2>("{EBA7F20C-EDE3-464e-A642-346E73B1E79E}");
            // The update factory matches the slave but not the master.
            Assert.True(update.GetMatch(Read(_slave), Connector(Read(_slave))));
            Assert.False(update.GetMatch(Read(_master), Connector(Read(_master))));

            // The converter factory's GUID comes from the TypeGuid attribute of its class, wrapped
            // in braces to form the string that Create parses.
            var converter = Assert.IsType<EthercatDeviceDescriptionConverter>(Create<IDeviceDescriptionConverterFactory>("{" + TypeGuidAttribute.FromType(typeof(EthercatDeviceDescriptionConverterFactory)).Guid + "}").Create());
            Assert.NotNull(converter);
        }

        [Fact]
        public void AnESIFileIsConvertedAndASlaveOfItIsAddedBelowTheMaster()
        {
            var converter = Create<IDeviceDescriptionConverterFactory>("{" + TypeGuidAttribute.FromType(typeof(EthercatDeviceDescriptionConverterFactory)).Guid + "}").Create();
            string stFile = Path.Combine(DataFolder, "IOTerminal.xml"), stDescription = Path.Combine(_folder, "DI2.devdesc.xml");
            // Import reads the ESI from a stream and is given the file path as well; the file
            // holds exactly one device.
            using (Stream stream = File.OpenRead(stFile))
                Assert.True(converter.Import(stream, stFile));
            Assert.Equal(1, converter.DeviceDescriptionCount);
            using (Stream output = File.Create(stDescription))
                converter.GetDeviceDescription(0, output);

            // The typed ESI model (read by the serializer) gives the group of the device its subcategory.
            Assert.Contains("Digital inputs", File.ReadAllText(stDescription));
            var device = GenericDeviceObject.FromDescription(stDescription);
            Guid slave = SystemInstances.ObjectMgr.AddObject(_project.Handle, _master, Guid.NewGuid(), device, "DI2", -1);
            // The device name comes from the converted ESI, not from the DI2 object name given
            // when adding.
            Assert.Equal("DI2 two digital inputs", Read(slave).DeviceInfo.Name);
            // A slave added from the converted description is also claimed by the update factory.
            Assert.True(Create<IUpdateDeviceParametersFactory2>("{EBA7F20C-EDE3-464e-A642-346E73B1E79E}").GetMatch(Read(slave), Connector(Read(slave))));
        }

        [Fact]
        public void TheNotificationIsASystemInstanceAndTheSafetyCatalogueFilterLeavesOtherObjectsAlone()
        {
            // The notification system instance is the ETCNotification class.
            Assert.IsType<ETCNotification>(ComponentManager.Singleton.GetSystemInstance<IETCNotification2>());

            var filter = Create<IDeviceCatalogueFactory>("{7FB31D74-8A17-418b-AC95-31C260F03044}");
            bool bDoNotShow;
            IMetaObjectStub slave = SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _slave);
            // The safety catalogue filter does not match the ordinary slave and leaves bDoNotShow
            // false.
            Assert.False(filter.Match(slave, null, null, out bDoNotShow));
            Assert.False(bDoNotShow);
        }

        [Fact]
        public void DiagnosisTextsFillTheirPlaceholdersInOrder()
        {
            // %X prints 26 as 1A, and %% prints a single percent sign.
            Assert.Equal("Slave 7 at 16#1A: lost (100%)", new PrintFImplementation("Slave %d at 16#%X: %s (%d%%)").Printf(7, 26, "lost", 100));
            // %3d pads 5 to "  5", %03d pads it to "005", and %-2s left-aligns x to "x ".
            Assert.Equal("[  5|005|x ]", new PrintFImplementation("[%3d|%03d|%-2s]").Printf(5, 5, "x"));
            // With no arguments, the placeholder is left as written.
            Assert.Equal("missing %d", new PrintFImplementation("missing %d").Printf());
        }

        [Fact]
        public void ADiagnosisMessageReadsTheParameterAfterAnAsciiText()
        {
            // No text id, two parameters from offset 16: ASCII of 3 bytes "abc", then USINT 7.
            byte[] byCoeData = new byte[16].Concat(new byte[] { 0x03, 0x20, (byte)'a', (byte)'b', (byte)'c', 0x05, 0x00, 7 }).ToArray();
            // Byte 5 of the 16-byte header holds the parameter count, 2 here; each parameter value
            // is followed by a space, giving "abc 7 ".
            byCoeData[5] = 2;
            Assert.Equal("abc 7 ", new XMLFileHelper(Read(_slave)).CreateDiagMessage(byCoeData, null));
        }

        [Fact]
        public void AnESIWhosePdoEntryHasADTTypeButNoDictionaryIsConverted()
        {
            var converter = Create<IDeviceDescriptionConverterFactory>("{" + TypeGuidAttribute.FromType(typeof(EthercatDeviceDescriptionConverterFactory)).Guid + "}").Create();
            string stFile = Path.Combine(_folder, "DT.xml");
            // Replacing BOOL with DT0001 gives a PDO entry a data type the file defines nowhere;
            // the import must still succeed with one device.
            File.WriteAllText(stFile, File.ReadAllText(Path.Combine(DataFolder, "IOTerminal.xml")).Replace("<DataType>BOOL</DataType>", "<DataType>DT0001</DataType>"));
            using (Stream stream = File.OpenRead(stFile))
                Assert.True(converter.Import(stream, stFile));
            Assert.Equal(1, converter.DeviceDescriptionCount);
        }

        [Fact]
        public void AnAoEMailboxIsDescribedAsAoEAndNotAsFoE()
        {
            var converter = Create<IDeviceDescriptionConverterFactory>("{" + TypeGuidAttribute.FromType(typeof(EthercatDeviceDescriptionConverterFactory)).Guid + "}").Create();
            string stFile = Path.Combine(_folder, "AoE.xml"), stDescription = Path.Combine(_folder, "AoE.devdesc.xml");
            // Inserts an AoE mailbox section just before Eeprom; the written description must then
            // flag AoE as True and FoE as False.
            File.WriteAllText(stFile, File.ReadAllText(Path.Combine(DataFolder, "IOTerminal.xml")).Replace("<Eeprom>",
                "<Mailbox><AoE><InitCmd><Transition>PS</Transition><Data>00</Data></InitCmd></AoE></Mailbox><Eeprom>"));
            using (Stream stream = File.OpenRead(stFile))
                Assert.True(converter.Import(stream, stFile));
            using (Stream output = File.Create(stDescription))
                converter.GetDeviceDescription(0, output);
            string stText = File.ReadAllText(stDescription);
            Assert.Contains("<Element name=\"HasAoE\">True</Element>", stText);
            Assert.Contains("<Element name=\"HasFoE\">False</Element>", stText);
        }

        [Fact]
        public void ADividingSync1FactorDividesTheSync0Cycle()
        {
            // Sync0 runs at twice the master cycle of 1000 and sync1 at half of sync0, as the
            // description converter writes the factors.
            Func<long, string, string, System.Xml.Linq.XElement> parameter = Tests.P030.Devices.Parameter;
            // The slave is built only from text, with one child EtherCAT connector, and is never
            // added to the project.
            var slave = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>65</Type><Id>DC</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name>DC</Name></DeviceInfo><Connector connectorId=\"1\" moduleType=\"65\" role=\"Child\" interface=\"Common.Ethercat\"><HostParameterSet>" +
                parameter(ETCConstants.ETC_DC_SYNC0CYCLETIME, "std:DWORD", "0") + parameter(ETCConstants.ETC_DC_SYNC0CYCLEFACTOR, "std:STRING", "'x 2'") +
                parameter(ETCConstants.ETC_DC_SYNC1CYCLETIME, "std:DWORD", "0") + parameter(ETCConstants.ETC_DC_SYNC1CYCLEFACTOR, "std:STRING", "'/ 2'") +
                "</HostParameterSet></Connector></Device></DeviceDescription>", _folder);
            IConnector connector = Connector(slave);
            // With a master cycle of 1000, sync0 becomes 1000 × 2 = 2000 and sync1 becomes 2000 /
            // 2 = 1000, so the divisor applies to the sync0 time, not to the master cycle.
            ETCHelper.UpdateSlaveData(connector, 1000);
            Assert.Equal("2000", connector.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME).Value);
            Assert.Equal("1000", connector.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME).Value);
        }

        [Fact]
        public void AConfigurationVersionOnAnyConnectorOfTheMasterTurnsOnTheNewModularLayout()
        {
            // Version 3.5.11.0 on the first of the master's two connectors.
            Func<long, string, string, System.Xml.Linq.XElement> parameter = Tests.P030.Devices.Parameter;
            var master = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>64</Type><Id>M</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name>M</Name></DeviceInfo><Connector connectorId=\"1\" moduleType=\"64\" role=\"Parent\" interface=\"Common.Ethercat\"><HostParameterSet>" +
                parameter(ETCConstants.ETC_MASTER_CONFIGVERSION, "std:DWORD", "50662144") + "</HostParameterSet></Connector>" +
                "<Connector connectorId=\"2\" moduleType=\"64\" role=\"Parent\" interface=\"Common.Ethercat\"><HostParameterSet /></Connector></Device></DeviceDescription>", _folder);
            var export = new EtherCATExportXML();
            // GetMasterSettings and _bNewMDPConfig are private and reached by reflection, so their
            // names must match the export class or GetMethod or GetField returns null and the test
            // fails.
            typeof(EtherCATExportXML).GetMethod("GetMasterSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(export, new object[] { master });
            Assert.True((bool)typeof(EtherCATExportXML).GetField("_bNewMDPConfig", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(export));
        }

        [Fact]
        public void AnEditedStartupParameterIsReportedChangedAtItsRow()
        {
            // The model is bound to a new tree table view; the two nodes are added in order, so
            // "Second" is at index 1.
            var model = new RemoteDeviceSDOConfigModel(new TreeTableView(), false);
            model.AddSDONode(new SDOITEM { sName = "First" });
            SDONode second = model.AddSDONode(new SDOITEM { sName = "Second" });
            TreeTableModelEventArgs changed = null;
            // Keeps the arguments of the last Changed event.
            model.Changed += (sender, e) => changed = e;
            // The comment is the last column.
            second.SetValue(model.ColumnCount - 1, "Note");
            // SetValue on the comment column stores the text in the item's sComment and raises
            // Changed, naming the node and its index 1.
            Assert.Equal("Note", second.ItemData.sComment);
            Assert.Same(second, changed.Child);
            Assert.Equal(1, changed.ChildIndex);
        }
    }
}
