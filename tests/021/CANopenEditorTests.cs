/*
 * Tests the CANbus and CANopen device editors and their configuration services on a project whose
 * bus, manager and remote device are built from description files shipped beside the test
 * assembly. The constructor adds the three devices as a chain (bus at the top, manager below it,
 * remote below the manager), and Dispose tears down the frame, project and folder. Some tests open
 * editors in the frame and save them; others change a modifiable object through PDO or SDO
 * managers from the configuration manager, store it with SetObject, and read it back through a
 * fresh manager on the readable object. The last test builds a full controller tree with an
 * installed library and checks what a compile generates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;
using IPDO = PELTELOR.ElreVia.DeviceEditorCANbus.IPDO;

namespace Tests.P021
{
    /// <summary>The CANbus and CANopen editors on a bus, a manager and a remote device of a project.</summary>
    [Collection("Projects of the engine")]
    public class CANopenEditorTests : IDisposable
    {
        /// <summary>
        /// Resolved from the test assembly's location, so description files are found wherever the
        /// tests run from; internal static so other tests of the assembly can use it.
        /// </summary>
        internal static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(CANopenEditorTests).Assembly.Location), "021", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "021-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();
        /// <summary>
        /// The three devices added in the constructor, each the parent of the next.
        /// </summary>
        readonly Guid _bus, _manager, _remote;

        public CANopenEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
            _bus = AddDevice(Guid.Empty, "CANbus", "Bus.devdesc.xml");
            _manager = AddDevice(_bus, "Manager", "Manager.devdesc.xml");
            // The remote device is added below the manager; the initialization test relies on this
            // to find its manager and its saved node ID.
            _remote = AddDevice(_manager, "IO", "Remote.devdesc.xml");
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
            // The description file is read from DataFolder and the new object added under the
            // given parent, Guid.Empty meaning the project's top level.
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        IDeviceObject Read(Guid device)
        {
            return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, device).Object;
        }

        DeviceEditorView Open(Guid device)
        {
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, device), Guid.Empty, null);
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        static ICANConfigurationManager2 ConfigurationManager
        {
            // Asked of the component manager on every access, so each test line that uses it goes
            // through a CreateInstance call.
            get { return (ICANConfigurationManager2)ComponentManager.Singleton.CreateInstance(new Guid("{BB721E61-A03E-47e4-9205-FD7F299972ED}")); }
        }

        [Fact]
        public void TheFdtViewOfADtmDeviceShowsItsNodeIdAndTheDtmParametersAndSavesThem()
        {
            // A remote device that a DTM describes, below the CANopen manager.
            var description = System.Xml.Linq.XDocument.Load(Path.Combine(DataFolder, "Remote.devdesc.xml"));
            // The added attributes make the remote a DTM-described device, which gives it the FDT
            // view as its single page.
            description.Root.Element("Device").Add(new System.Xml.Linq.XElement("Attributes",
                new System.Xml.Linq.XElement("Attribute", new System.Xml.Linq.XAttribute("name", "dtmType"), "device"),
                new System.Xml.Linq.XElement("Attribute", new System.Xml.Linq.XAttribute("name", "dtmProgID"), "Vendor.IODtm")));
            Guid dtm = SystemInstances.ObjectMgr.AddObject(_project.Handle, _manager, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(description.ToString(), DataFolder), "Dtm", -1);
            _frame.Show();
            DeviceEditorView view = Open(dtm);
            var fdt = Assert.IsType<PELTELOR.ElreVia.FdtIntegration.FdtView>(view.Pages.Single());
            Assert.Equal("CANopen", fdt.Controls.Find("Protocol", true).Single().Text);
            Assert.IsType<PELTELOR.ElreVia.DeviceEditorCANbus.Controls.AdditionalDtmParameter>(fdt.AdditionalControls.Single().Value);
            // CANopen node IDs lie between 1 and 127, so 200 must not reach the stored node ID,
            // while 9 below is saved and read back.
            fdt.BusAddress.Text = "200";
            view.Save(true);
            Assert.NotEqual(200u, CANConfigurationManager.GetNodeID(Read(dtm)));
            fdt.BusAddress.Text = "9";
            view.Save(true);
            Assert.Equal(9u, CANConfigurationManager.GetNodeID(Read(dtm)));
        }

        [Fact]
        public void TheCANbusAndCANopenEditorsOpenOnTheirDevicesInTheFrame()
        {
            _frame.Show();
            DeviceEditorView bus = Open(_bus);
            Assert.IsType<CANbusConnectorEditor>(bus.ConnectorEditors.Single());
            var busPage = Assert.IsType<BusEditorPage>(bus.Pages.Single());
            // The bus page shows the baud rate from the bus description.
            Assert.Equal("250", busPage.Controls.Find("_cbbBaudrate", true).Single().Text);

            DeviceEditorView manager = Open(_manager);
            Assert.IsType<CANopenMasterConnectorEditor>(manager.ConnectorEditors.Single());
            Assert.IsType<MasterEditorPage>(manager.Pages.Single());

            DeviceEditorView remote = Open(_remote);
            Assert.IsType<CANopenRemoteDeviceConnectorEditor>(remote.ConnectorEditors.Single());
            Assert.Contains(remote.Pages, page => page is RemoteDeviceEditorPage);
            // Captions in the order the three views were opened, which is also the frame's order
            // of editor views.
            Assert.Equal(new[] { "CANbus", "Manager", "IO" }, _frame.GetEditorViews().Select(view => view.Caption));
        }

        [Fact]
        public void AddingARemoteDeviceBelowAManagerInitializesItsCANopenConfiguration()
        {
            IParameterSet parameters = Read(_remote).GetRemoteDeviceConnector().HostParameterSet;
            // No editor is opened: adding the remote below the manager alone has filled in its
            // saved node ID, here 2.
            Assert.Equal("2", parameters.GetParameter(CANConstants.CAN_DEVICE_NODEIDSAVED).Value);
            Assert.Equal(_manager, Read(_remote).GetCanOpenManagerDevice().MetaObject.ObjectGuid);
        }

        [Fact]
        public void APDOIsCreatedFromTheEDSEditedSavedToTheDeviceAndLoadedBack()
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _remote);
            // PDOs are created and saved on the modifiable object; SetObject below stores it
            // before a new manager reads the readable object.
            IPDOManager pdos = ConfigurationManager.CreatePDOManager(meta);
            IPDO pdo = pdos.CreatePDO(PDOType.TPDO, 0);
            // The COB-ID of the EDS, $NODEID+0x180, for node 2.
            Assert.Equal(0x182u, pdo.COBID.CANID);
            pdo.EventTime = 250;
            pdo.Mapping.Add(pdos.CreateMapping(0x6000, 1, 8));
            pdos.SavePDOs(PDOType.TPDO, new List<IPDO> { pdo });
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            IPDO loaded = ConfigurationManager.CreatePDOManager(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _remote)).LoadPDOs(PDOType.TPDO).Single();
            // 0x1800 is the CANopen communication parameter index of the first TPDO.
            Assert.Equal(0x1800u, loaded.CommunicationIndex);
            Assert.Equal(250u, loaded.EventTime);
            IPDOMapping mapping = loaded.Mapping.Single();
            Assert.Equal(new uint[] { 0x6000, 1, 8 }, new uint[] { mapping.Index, mapping.SubIndex, mapping.BitLength });
            // Saving TPDOs only leaves the RPDO side empty.
            Assert.Empty(ConfigurationManager.CreatePDOManager(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _remote)).LoadPDOs(PDOType.RPDO));
        }

        [Fact]
        public void ThePDOPageSavesEachPDOBackToItsOwnSide()
        {
            // One PDO on each side is stored before the editor opens, so the page starts from
            // existing configuration.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _remote);
            IPDOManager pdos = ConfigurationManager.CreatePDOManager(meta);
            IPDO rpdo = pdos.CreatePDO(PDOType.RPDO, 0);
            rpdo.Mapping.Add(pdos.CreateMapping(0x6200, 1, 8));
            pdos.SavePDOs(PDOType.RPDO, new List<IPDO> { rpdo });
            IPDO tpdo = pdos.CreatePDO(PDOType.TPDO, 0);
            tpdo.Mapping.Add(pdos.CreateMapping(0x6000, 1, 8));
            pdos.SavePDOs(PDOType.TPDO, new List<IPDO> { tpdo });
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            _frame.Show();
            DeviceEditorView view = Open(_remote);
            var page = view.Pages.OfType<RemoteDevicePDOPage>().Single();
            // The page is unhidden and the RPDO editor marked changed, so saving the view writes
            // the page's PDOs back.
            page.IsHidden = false;
            page.Controls.OfType<PELTELOR.ElreVia.DeviceEditorCANbus.Controls.PDOSplitView>().Single().RPDOEditor.ConfigChanged = true;
            view.Save(true);

            IPDOManager saved = ConfigurationManager.CreatePDOManager(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _remote));
            // Each side still holds its own mapping after the save: 0x6200 on the RPDO side,
            // 0x6000 on the TPDO side.
            Assert.Equal(0x6200u, saved.LoadPDOs(PDOType.RPDO).Single().Mapping.Single().Index);
            Assert.Equal(0x6000u, saved.LoadPDOs(PDOType.TPDO).Single().Mapping.Single().Index);
        }

        [Fact]
        public void SDOsAreSavedToTheDeviceAndLoadedBack()
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _remote);
            ISDOManager sdos = ConfigurationManager.CreateSDOManager(meta);
            ISDO sdo = sdos.CreateSDO(0x2000, 0, "Filter Constant", TypeClass.UInt, "7");
            sdos.SaveSDOs(new List<ISDO> { sdo });
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            // The device may hold further SDOs, so the saved one is picked by its index.
            ISDO loaded = ConfigurationManager.CreateSDOManager(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _remote)).LoadSDOs().Single(s => s.Index == 0x2000);
            Assert.Equal(0, loaded.SubIndex);
            Assert.Equal("7", loaded.Value);
        }

        [Fact]
        public void TheObjectDictionaryIsReadFromTheDevicesEDSFile()
        {
            // The object dictionary is built from the EDS file of the remote's description.
            ObjectDictionary od = new EDSFileHelper(Read(_remote).MetaObject).CreateObjectDirectory();
            ODObject filter = od.GetObject(0x2000, 0);
            Assert.Equal("Filter Constant", filter.sName);
            Assert.Equal("RW", filter.sAccessType);
            Assert.True(od.GetObject(0x6000, 1).bIsMappable);
            // An index that the EDS does not define gives null rather than an exception.
            Assert.Null(od.GetObject(0x3000, 0));
        }

        [Fact]
        public void AnEDSFileOfTheFirstInterfaceOnlyIsReadIntoTheObjectDictionary()
        {
            // A file, as a factory may hand one, that answers from the device's EDS as ICanEdsFile alone.
            var helper = new EDSFileHelper(Read(_remote).MetaObject);
            ICanEdsFile eds = helper.EDSFile;
            // Each ICanEdsFile method becomes a name and a delegate that invokes it on the real
            // file; getter names lose their get_ prefix so properties answer too. The fake
            // implements ICanEdsFile alone.
            ICanEdsFile plain = Tests.P089.Fake.Of<ICanEdsFile>(typeof(ICanEdsFile).GetMethods()
                .SelectMany(m => new object[] { m.Name.Replace("get_", ""), (Func<object[], object>)(args => m.Invoke(eds, args)) }).ToArray());
            // The helper's private file field is overwritten by reflection, so
            // CreateObjectDirectory works on the plain fake instead of the file the helper loaded.
            typeof(EDSFileHelper).GetField("_EdsFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(helper, plain);
            ODObject filter = helper.CreateObjectDirectory().GetObject(0x2000, 0);
            Assert.Equal("Filter Constant", filter.sName);
            Assert.Equal("RW", filter.sAccessType);
        }

        [Fact]
        public void TheBusCheckFindsANodeIdUsedTwiceAndOffersTheFreeOnes()
        {
            Guid second = AddDevice(_manager, "IO2", "Remote.devdesc.xml");
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, second);
            ((IDeviceObject)meta.Object).GetRemoteDeviceConnector().HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = "2";
            // Stored before the check, which reads the project's devices.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            var check = new CheckCANbusSettings();
            List<byte> free = check.GetFreeNodeIDs(Read(_manager));
            // Both device names are listed under node ID 2; they are sorted because the order of
            // the list is not asserted.
            Assert.Equal(new[] { "IO", "IO2" }, check.DoubleNodeIdByNodeID[2].OrderBy(s => s));
            Assert.DoesNotContain((byte)2, free);
            Assert.DoesNotContain((byte)127, free);
            Assert.Contains((byte)3, free);
            // For the second device the check suggests node ID 1.
            Assert.Equal(1, check.GetUnusedNodeId(Read(second)));
        }

        [Fact]
        public void ACompileGivesAModuleTheDiagnosisInstanceOfTheStackLibraryThatItsManagersDriverRequires()
        {
            // The stack library, installed in a repository; the manager's driver requires it by its placeholder.
            var libraries = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IManagedLibraryManager11>();
            Directory.CreateDirectory(Path.Combine(_folder, "Repository"));
            // The repository is inserted at position 0 in a folder inside the test folder and
            // removed again in finally, so it does not remain for later tests.
            PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository = libraries.InsertRepository(0, Path.Combine(_folder, "Repository"), "Test021");
            try
            {
                libraries.InstallLibrary(repository, Tests.P072.Libraries.Make(_folder, "Stack.library", "CANopenStack", "1.0.0.0", "Tests"), false);
                var manager = System.Xml.Linq.XDocument.Load(Path.Combine(DataFolder, "Manager.devdesc.xml"));
                // The manager's last connector gets a driver entry that requires the installed
                // library by name, vendor and version under a placeholder.
                manager.Descendants("Connector").Last().Add(System.Xml.Linq.XElement.Parse(
                    "<DriverInfo><RequiredLib libname='CANopenStack' vendor='Tests' version='1.0.0.0' placeholderlib='PELTELOR CANopenStack' /></DriverInfo>"));
                // The remote device names its modules' diagnosis block and takes modules.
                var remote = System.Xml.Linq.XDocument.Load(Path.Combine(DataFolder, "Remote.devdesc.xml"));
                // The remote gets a Diagnosis parameter whose default names the diagnosis block,
                // plus a provider connector that modules of the matching interface can plug into.
                remote.Descendants("HostParameterSet").Single().Add(System.Xml.Linq.XElement.Parse("<Parameter ParameterId='33' type='std:STRING'><Default>DiagModule</Default><Name>Diagnosis</Name></Parameter>"));
                remote.Root.Element("Device").Add(System.Xml.Linq.XElement.Parse("<Connector connectorId='2' moduleType='20' role='Provider' interface='Test.CANopenModule' />"));
                string stModule = "<DeviceDescription><Device><DeviceIdentification><Type>19</Type><Id>Module021</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                    "<DeviceInfo><Name>Module</Name></DeviceInfo><Connector connectorId='1' moduleType='19' role='Consumer' interface='Test.CANopenModule' /></Device></DeviceDescription>";

                Guid plc = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(Tests.P025.ProfinetIOTests.PlcDescription, _folder), "PLC", -1);
                Guid logic = SystemInstances.ObjectMgr.AddObject(_project.Handle, plc, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")), "Plc Logic", -1);
                Guid application = SystemInstances.ObjectMgr.AddObject(_project.Handle, logic, Guid.NewGuid(), ((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"))).Create(), "App", -1);
                // The compile below works on this application, which is also made the project's
                // active one.
                _project.ActiveApplication = application;
                SystemInstances.ObjectMgr.AddObject(_project.Handle, application, Guid.NewGuid(), new PELTELOR.ElreVia.LibManObject.LibManObject(), "Library Manager", -1);
                Guid bus = SystemInstances.ObjectMgr.AddObject(_project.Handle, plc, Guid.NewGuid(), GenericDeviceObject.FromDescription(Path.Combine(DataFolder, "Bus.devdesc.xml")), "Bus", -1);
                Guid stack = SystemInstances.ObjectMgr.AddObject(_project.Handle, bus, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(manager.ToString(), DataFolder), "Stack", -1);
                Guid io = SystemInstances.ObjectMgr.AddObject(_project.Handle, stack, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(remote.ToString(), DataFolder), "IO2", -1);
                // The module sits below IO2, giving a chain PLC, Bus, Stack, IO2, Module next to
                // the PLC logic and its application with a library manager.
                SystemInstances.ObjectMgr.AddObject(_project.Handle, io, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(stModule, _folder), "Module", -1);

                Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(application));
                var context = (PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext)SystemInstances.LanguageModelMgr.GetCompileContext(application);
                // The generated late language model declares the module as an instance of the
                // diagnosis block named by the remote, taken from the library the manager's driver
                // requires.
                Assert.Contains(context.LateLanguageModels, lm => lm.Contains("Module : CANopenStack.DiagModule;"));
            }
            finally
            {
                libraries.RemoveRepository(repository, false);
            }
        }
    }
}
