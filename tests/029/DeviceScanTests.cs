/*
 * Exercises the device scan against a fresh project on disk. Each test gets its own temporary
 * folder, project and root device whose description carries a scan-factory-guid attribute holding
 * ScannerGateway.Guid. Tests fill the static ScannerGateway.Bus with scanner items, import
 * descriptions into the Repository singleton, select the root in the devices view, run the
 * scanner, and then read back the root's children by index. Dispose empties the bus and the
 * repository before closing the project, because both are shared statics that would otherwise
 * carry into the next test. The UI culture is set to en-US for each test and restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using Tests.P028;
using Xunit;

namespace Tests.P029
{
    /// <summary>
    /// The device scan on a project: a root device that names the gateway stand-in, the devices
    /// on that gateway's bus, and their descriptions in the device repository.
    /// </summary>
    [Collection("Projects of the engine")]
    public class DeviceScanTests : IDisposable
    {
        /// <summary>
        /// Structured view in which Select looks up an object's node; the scan acts on the nodes
        /// selected there.
        /// </summary>
        static readonly Guid SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every test instance gets a
        /// separate folder; Dispose deletes it with all contents.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "029-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured as the field is initialised, before the constructor overwrites the culture, so
        /// Dispose can put the caller's culture back.
        /// </summary>
        readonly System.Globalization.CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Not readonly, because a test replaces it with the reopened project, and Dispose must
        /// close that one.
        /// </summary>
        IProject _project;
        /// <summary>
        /// Guid assigned by AddObject; it still names the root after a save and reopen, which the
        /// second test relies on when it selects it again.
        /// </summary>
        readonly Guid _root;

        public DeviceScanTests()
        {
            // Fixes the UI culture so resource lookups that depend on it resolve the same way on
            // every machine.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // Besides the gateway attribute, the root has a single connector with role parent on
            // interface Test.Bus; the second test rewrites module descriptions to role child to
            // fit it.
            var root = GenericDeviceObject.FromDescriptionText(
                "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Master</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name>Master</Name></DeviceInfo><Attributes><Attribute name='scan-factory-guid'>" + ScannerGateway.Guid + "</Attribute></Attributes>" +
                "<Connector connectorId='1' moduleType='8' role='parent' interface='Test.Bus' /></Device></DeviceDescription>", _folder);
            // Added at the top of the project tree (parent Guid.Empty) under a new guid with the
            // name Master, which the identifier test expects to be taken.
            _root = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), root, "Master", -1);
        }

        public void Dispose()
        {
            // The bus is static, so items left here would be scanned by the next test.
            ScannerGateway.Bus.Clear();
            // ToList copies the repository's devices first, so removing them does not change the
            // sequence being enumerated.
            foreach (IDeviceDescription device in Repository.Instance.GetAllDevices().Cast<IDeviceDescription>().ToList())
                Repository.Instance.RemoveDevice(device.DeviceIdentification, null);
            // Closed before the folder is deleted recursively with everything the project wrote
            // into it.
            _project.Close();
            Directory.Delete(_folder, true);
            System.Threading.Thread.CurrentThread.CurrentUICulture = _culture;
        }

        /// <summary>
        /// Makes the object's node in the devices view the project's only selection, which is what
        /// the scanner reads as its target.
        /// </summary>
        void Select(Guid objectGuid)
        {
            ((Project)_project).SelectedSVNodes = new[] { SystemInstances.ObjectMgr.GetStructuredView(_project.Handle, SVDEVICES).GetNode(objectGuid) };
        }

        /// <summary>
        /// Names of the direct sub-objects ordered by their Index, so tests can assert position; an
        /// object without sub-objects gives an empty array.
        /// </summary>
        string[] Children(Guid parent)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, parent);
            return meta.SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, g)).OrderBy(m => m.Index).Select(m => m.Name).ToArray();
        }

        [Fact]
        public void ScanCommandAddsTheDevicesOnTheBusThatTheRepositoryDescribesBelowTheSelectedDevice()
        {
            // The descriptions' names are not their ids: each is matched to the scanned device of its name, as the dialog does.
            Repository.Instance.ImportDevice(Repository.Describe(_folder, "io.devdesc.xml", "1001", "1.0.0.0", "IOModule"), null);
            Repository.Instance.ImportDevice(Repository.Describe(_folder, "ai.devdesc.xml", "1002", "1.0.0.0", "AIModule"), null);
            // The three items differ only in DeviceType and product id; "Unknown" has no
            // description in the repository.
            ScannerGateway.Bus.Add(new ScannerDeviceItem { DeviceType = "IOModule", iDeviceType = 4096, iVendorId = 1, iProductID = 2, iSlotnumber = -1 });
            ScannerGateway.Bus.Add(new ScannerDeviceItem { DeviceType = "Unknown", iDeviceType = 4096, iVendorId = 1, iProductID = 3, iSlotnumber = -1 });
            ScannerGateway.Bus.Add(new ScannerDeviceItem { DeviceType = "AIModule", iDeviceType = 4096, iVendorId = 1, iProductID = 4, iSlotnumber = -1 });
            Select(_root);

            string[] arguments;
            // Resolves the words "device scan" to the registered command; arguments left over
            // after the command words would be returned through the out parameter.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "device", "scan" }, out arguments);
            Assert.IsType<DeviceScanner>(command);
            command.ExecuteBatch(new string[0]);

            // Sorted by name, so only the set is checked: both described devices are added and
            // "Unknown" is left out.
            Assert.Equal(new[] { "AIModule", "IOModule" }, Children(_root).OrderBy(n => n));
            IMetaObject added = SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _root).SubObjectGuids
                .Single(g => SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, g).Name == "AIModule"));
            // The AIModule child carries the identification "1002" of ai.devdesc.xml, showing that
            // the match went by name and not by id.
            Assert.Equal("1002", ((IDeviceObject)added.Object).DeviceIdentification.Id);
        }

        [Fact]
        public void ASecondScanOfAnUnchangedBusAddsNothingAndOfAChangedBusAddsTheNewDevice()
        {
            // The modules plug into the master's parent connector.
            foreach (string stName in new[] { "IOModule", "AIModule" })
            {
                // Describe writes a description file whose id and name are both the module name;
                // the file is rewritten before it is imported.
                string stPath = Repository.Describe(_folder, stName + ".devdesc.xml", stName, "1.0.0.0", stName);
                File.WriteAllText(stPath, File.ReadAllText(stPath).Replace("role='parent'", "role='child'"));
                Repository.Instance.ImportDevice(stPath, null);
            }
            ScannerGateway.Bus.Add(new ScannerDeviceItem { DeviceType = "IOModule", iDeviceType = 4096, iVendorId = 1, iProductID = 2, iSlotnumber = -1 });
            ScannerGateway.Bus.Add(new ScannerDeviceItem { DeviceType = "Unknown", iDeviceType = 4096, iVendorId = 1, iProductID = 3, iSlotnumber = -1 });
            Select(_root);
            // Created once through the component manager by its type guid and reused across every
            // scan, including those after the project is reopened.
            var scanner = (DeviceScanner)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(DeviceScanner)).Guid);

            // The master's editor holds its copy meanwhile and stores it after the scans.
            IMetaObject held = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _root);
            // Two scans in a row on the same bus; the second must find IOModule already present
            // and add nothing.
            scanner.ExecuteBatch(new string[0]);
            scanner.ExecuteBatch(new string[0]);
            // Storing the copy fetched before the scans still leaves exactly one IOModule below
            // the master.
            SystemInstances.ObjectMgr.SetObject(held, true, null);
            Assert.Equal(new[] { "IOModule" }, Children(_root));

            // Saved and reopened, the master still knows its module at its position.
            string stProject = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            // The reopened project replaces the field, so later helpers and Dispose work on it.
            _project = SystemInstances.Engine.Projects.OpenProject(stProject);
            Select(_root);
            // A rescan after reopening matches the saved IOModule to the bus and adds nothing.
            scanner.ExecuteBatch(new string[0]);
            Assert.Equal(new[] { "IOModule" }, Children(_root));

            // The module on the bus is replaced: the new one is added in place of the old.
            ScannerGateway.Bus[0] = new ScannerDeviceItem { DeviceType = "AIModule", iDeviceType = 4096, iVendorId = 1, iProductID = 4, iSlotnumber = -1 };
            scanner.ExecuteBatch(new string[0]);
            // IOModule is removed and AIModule takes its place as the only child.
            Assert.Equal(new[] { "AIModule" }, Children(_root));

            // A device appended at the end of the bus is added after the existing one.
            ScannerGateway.Bus.Add(new ScannerDeviceItem { DeviceType = "IOModule", iDeviceType = 4096, iVendorId = 1, iProductID = 2, iSlotnumber = -1 });
            // Bus is now AIModule, Unknown, IOModule; Children orders by Index, so the new
            // IOModule must come after AIModule.
            scanner.ExecuteBatch(new string[0]);
            Assert.Equal(new[] { "AIModule", "IOModule" }, Children(_root));
        }

        [Fact]
        public void ScanWithoutASelectedDeviceOrWithoutAGatewayAddsNothing()
        {
            var scanner = (DeviceScanner)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(DeviceScanner)).Guid);
            ((Project)_project).SelectedSVNodes = new ISVNode[0];
            Assert.False(scanner.Enabled);
            // Executing anyway, despite Enabled being false, adds nothing.
            scanner.ExecuteBatch(new string[0]);
            Assert.Empty(Children(_root));

            // The gateway's bus is empty: the scan finds nothing and adds nothing.
            Select(_root);
            // The root is selected but ScannerGateway.Bus is empty, because Dispose clears it
            // after each test.
            scanner.ExecuteBatch(new string[0]);
            Assert.Empty(Children(_root));
        }

        [Fact]
        public void LocalTargetSettingsNameTheScanFactorySettingOfTheTargetSettingsProvider()
        {
            // The component created from this type guid must be a LocalTargetSettings.
            Assert.IsType<LocalTargetSettings>(ComponentManager.Singleton.CreateInstance(new Guid("{17BA10CC-4F4B-498C-A342-E08350018EFD}")));
            Assert.NotNull(LocalTargetSettings.ScanFactoryGuid);
        }

        [Fact]
        public void IdentifiersAreMadeFromNamesAndMadeUniqueBelowTheSameHost()
        {
            // "3DI-/Modul" gives "_3DI_Modul": the leading digit gets an underscore in front, and
            // the run "-/" becomes one underscore.
            Assert.Equal("_3DI_Modul", DeviceScanner.BuildIecIdentifier("3DI-/Modul"));
            // "VAR" is an IEC keyword, so an underscore is appended.
            Assert.Equal("VAR_", DeviceScanner.BuildIecIdentifier("VAR"));
            // A trailing "-" is dropped instead of becoming an underscore.
            Assert.Equal("Modul", ScannedDevice.BuildIecIdentifier("Modul-"));

            IMetaObjectStub host = SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _root);
            // "Master" is already the root object's name, so "_1" is appended; "Other" is free and
            // returned unchanged.
            Assert.Equal("Master_1", DeviceScanner.CreateUniqueIdentifier(_project.Handle, "Master", host));
            Assert.Equal("Other", DeviceScanner.CreateUniqueIdentifier(_project.Handle, "Other", host));
        }

        [Fact]
        public void AScannedDeviceSelectsTheDescriptionNamedLikeItsType()
        {
            // Two candidates: AddMultiDevDesc picks the one whose name equals DeviceType, and
            // DevDescCount still counts both.
            var first = new Description("A");
            var second = new Description("IOModule");
            var device = new ScannedDevice { DeviceType = "IOModule" };
            device.AddMultiDevDesc(new PELTELOR.ElreVia.Utilities.LList<IDeviceDescription> { first, second });
            Assert.Same(second, device.devsdesc);
            Assert.Equal(2, device.DevDescCount);

            // No name matches "None", so the first description in the list is chosen.
            var other = new ScannedDevice { DeviceType = "None" };
            other.AddMultiDevDesc(new PELTELOR.ElreVia.Utilities.LList<IDeviceDescription> { first, second });
            Assert.Same(first, other.devsdesc);
        }

        [Fact]
        public void TheDeviceTypeEditorOfAScannedDeviceSkipsAnEmptyDescription()
        {
            var device = new ScannedDevice { DeviceType = "IOModule" };
            // Adds straight to MultiDevDesc with a null between the two descriptions; building the
            // editor must not fail on it.
            device.MultiDevDesc.AddDevdescRange(new List<IDeviceDescription> { new Description("A"), null, new Description("IOModule") });
            Assert.NotNull(new DeviceScanNode(device, null, null).GetDevicesEditor());
        }

        class Description : IDeviceDescription
        {
            readonly string _stName;

            public Description(string stName)
            {
                _stName = stName;
            }

            public IDeviceInfo DeviceInfo
            {
                get { return new DeviceInfoData(_stName, null, null, null, new Dictionary<string, string>()); }
            }

            public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification
            {
                get { return new DeviceIdentificationData(4096, _stName, "1.0.0.0"); }
            }

            public IConnectorCollection Connectors
            {
                get { return null; }
            }

            public bool HideInCatalogue
            {
                get { return false; }
            }

            public bool AllowTopLevel
            {
                get { return true; }
            }
        }
    }
}
