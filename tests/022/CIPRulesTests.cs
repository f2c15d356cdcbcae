/*
 * Checks the CIP part's components registered with the host, and the rules its classes keep, on a
 * project created per test with one EtherNet/IP scanner and one adapter below it. Components are
 * created by type GUID through the component manager and checked against the expected interface.
 * System instances and message storage are shared engine state, so tests that produce ENIP
 * messages clear that category themselves. Other tests work directly on connection objects and
 * parameter sets: decoding EDS connection paths and packed connection parameter bits, merging
 * parameters on a device update, and rebuilding array mappings without losing existing variable
 * mappings.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.P022
{
    /// <summary>The CIP part's services and listeners on a scanner with two adapters, and its rules.</summary>
    [Collection("Projects of the engine")]
    public class CIPRulesTests : IDisposable
    {
        static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(CIPRulesTests).Assembly.Location), "022", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "022-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Guid _scanner, _adapter;

        /// <summary>
        /// The engine is initialised before the project is created; no frame is attached, since
        /// these tests open no editors.
        /// </summary>
        public CIPRulesTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            _scanner = AddDevice(Guid.Empty, "Scanner", "Scanner.devdesc.xml");
            _adapter = AddDevice(_scanner, "Adapter", "Adapter.devdesc.xml");
        }

        /// <summary>
        /// Only the project and its folder are cleaned up here; ENIP messages are cleared inside
        /// the tests that create them.
        /// </summary>
        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid AddDevice(Guid parent, string stName, string stDescription)
        {
            var device = GenericDeviceObject.FromDescription(Path.Combine(DataFolder, stDescription));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>
        /// Reads the device object freshly from the object manager on each call.
        /// </summary>
        IDeviceObject Read(Guid device)
        {
            return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, device).Object;
        }

        /// <summary>
        /// Creates a component by its type GUID string, fails the test unless the instance is
        /// assignable to T, and returns it typed.
        /// </summary>
        static T Create<T>(string stTypeGuid)
        {
            return Assert.IsAssignableFrom<T>(ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid)));
        }

        [Fact]
        public void TheHostCreatesThePartsClassesAndTheyAnswerForCIPDevices()
        {
            Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<IENIPScannerNotification>());
            Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<IENIPAdapterNotification>());
            IDeviceObject scanner = Read(_scanner), adapter = Read(_adapter);
            var editors = Create<IConnectorEditorFactory>("{6C0E3B52-7D4A-4F1E-9B8C-2A5D0C9E4F17}");
            // The connector editor factory returns 100 for the adapter's connector and -1 for the
            // scanner's.
            Assert.Equal(100, editors.GetMatch(adapter, adapter.Connectors.Cast<IConnector>().Single()));
            Assert.Equal(-1, editors.GetMatch(scanner, scanner.Connectors.Cast<IConnector>().Single()));
            // The parameter update factory accepts the adapter even with a null connector
            // argument.
            Assert.True(Create<IUpdateDeviceParametersFactory>("{9F5DB46E-3E49-467c-9895-4FA2E0FA6B1C}").GetMatch(adapter, null));
            // Each message category class reports its own text, DeviceNet or ENIP.
            Assert.Equal("DeviceNet", Create<IMessageCategory>("{FDCDDAA5-15A5-49a2-89B0-C0DC3B0C93ED}").Text);
            Assert.Equal("ENIP", Create<IMessageCategory>("{DB09CFB5-5CB3-4928-84A5-41AAA307C744}").Text);
        }

        [Fact]
        public void AnAddedScannerGetsTheConfigurationVersionItRequires()
        {
            // The scanner notification sets it when the scanner is added: 0x03050C00 is 3.5.12.0.
            Assert.Equal(new Version(3, 5, 12, 0), ENIPConfigVersionManager.GetConfigVersion(Read(_scanner)));
        }

        [Fact]
        public void AnAddedLocalAdapterGetsItsIdentityFromItsChassisEDS()
        {
            // Adds a local adapter at the project root; parameter 2 of its connector holds
            // identity sub-elements taken from the chassis EDS, compared here as strings.
            IDataElement identity = Read(AddDevice(Guid.Empty, "Local", "LocalAdapter.devdesc.xml")).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(2);
            Assert.Contains("Test IO Adapter", identity.SubElements["ProductName"].Value);
            Assert.Equal(new[] { "1234", "42", "1", "2" }, new[] { "VendorID", "ProductCode", "MajorRevision", "MinorRevision" }.Select(name => identity.SubElements[name].Value));
        }

        [Fact]
        public void AParameterUpdateKeepsWritableValuesAndTheRemoteAdapterInstance()
        {
            var update = Create<IUpdateDeviceParametersFactory>("{9F5DB46E-3E49-467c-9895-4FA2E0FA6B1C}");
            IParameterSet set = Read(_adapter).Connectors.Cast<IConnector>().Single().HostParameterSet;
            // Three parameters are added to the adapter's set: one read-write, one read-only, and
            // the remote adapter instance, which is read-only as well.
            IParameter writable = set.AddParameter(1, "Writable", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT");
            IParameter readOnly = set.AddParameter(2, "Read only", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:INT");
            IParameter instance = set.AddParameter(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE, "Instance", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:INT");
            // Passing the same parameter as old and new, MergeParameter answers true for the
            // writable one and for the instance, and false for the other read-only one.
            Assert.True(update.MergeParameter(set, writable, writable));
            Assert.False(update.MergeParameter(set, readOnly, readOnly));
            Assert.True(update.MergeParameter(set, instance, instance));
        }

        [Fact]
        public void TwoAdaptersWithOneIPAddressBelowAScannerAreReported()
        {
            // The first run with a single adapter reports nothing in the ENIP category; the
            // storage is shared, so the test clears the category at the end.
            var check = new CheckENIPSettings();
            check.CheckAndShowErrors(new[] { _scanner });
            Assert.Empty(SystemInstances.MessageStorage.GetMessages(ENIPMessageCategory.Instance));

            // A second adapter from the same description gets the same address, so the next check
            // must report.
            AddDevice(_scanner, "Adapter2", "Adapter.devdesc.xml");
            check.CheckAndShowErrors(new[] { _scanner });
            Assert.NotEmpty(SystemInstances.MessageStorage.GetMessages(ENIPMessageCategory.Instance));
            SystemInstances.MessageStorage.ClearMessages(ENIPMessageCategory.Instance);
        }

        [Fact]
        public void ANewParameterOfTheUpdatedDeviceTakesTheDefault()
        {
            var update = Create<IUpdateDeviceParametersFactory>("{9F5DB46E-3E49-467c-9895-4FA2E0FA6B1C}");
            IParameterSet set = Read(_adapter).Connectors.Cast<IConnector>().Single().HostParameterSet;
            // A null old parameter stands for one the device did not have before; false here goes
            // with the new parameter keeping its default.
            Assert.False(update.MergeParameter(set, null, set.AddParameter(1, "New", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT")));
        }

        [Fact]
        public void EachAdapterWithTheSameIPAddressIsReportedOnceByEveryCheck()
        {
            AddDevice(_scanner, "Adapter2", "Adapter.devdesc.xml");
            var check = new CheckENIPSettings();
            // The count is taken after both runs over the two adapters and must be exactly two.
            check.CheckAndShowErrors(new[] { _scanner });
            check.CheckAndShowErrors(new[] { _scanner });
            Assert.Equal(2, SystemInstances.MessageStorage.GetMessages(ENIPMessageCategory.Instance).Length);
            SystemInstances.MessageStorage.ClearMessages(ENIPMessageCategory.Instance);
        }

        [Fact]
        public void AnEDSConnectionPathWithAPaddedSixteenBitInstanceIsRead()
        {
            // Instance 0x0096 in its padded form: 25 00 96 00.
            var connection = new EthernetIPConnection();
            // After 20 04 (class 4), the 25 segment carries a 16-bit instance behind a pad byte,
            // so 00 96 00 gives 0x0096 = 150; then 2C 64 gives 100.
            Assert.True(connection.ParseConfigurationEPath("20 04 25 00 96 00 2C 64"));
            Assert.Equal(new uint[] { 150, 100 }, connection.ConnectionPath.GetCIPObjects().Select(o => o.uiInstance));
        }

        [Fact]
        public void TheConnectionParametersCarryPriorityTypeAndSizeInTheirBits()
        {
            var connection = new EthernetIPConnection();
            // 0x4864: point to point (bits 13-14 = 2), scheduled (bits 10-11 = 2), fixed, 100 bytes.
            connection.usOTConnectionParams = 0x4864;
            Assert.Equal(ConnectionType.POINT2POINT, connection.OTConnectionType);
            Assert.Equal(ConnectionPriority.SCHEDULED, connection.OTPriority);
            Assert.Equal(TransmissionType.FIXED, connection.OTTransmissionType);
            // Switching to multicast changes only bits 13-14, from 2 to 1, so 0x4864 becomes
            // 0x2864 with priority, transmission type and size untouched.
            connection.OTConnectionType = ConnectionType.MULTICAST;
            Assert.Equal(0x2864, connection.usOTConnectionParams);
            // The low four bits of 0x91 give transport class 1; the test requires the rest of the
            // byte to read as server direction with a change-of-state trigger.
            connection.byTransportClass_Trigger = 0x91;
            Assert.Equal(new object[] { ConnectionDirection.SERVER, TransmissionTriggerType.CHANGEOFSTATE, (byte)1 },
                new object[] { connection.Direction, connection.ProductionTriggerType, connection.TransportClass });
        }

        [Fact]
        public void TheArrayMappingOfTheFirstConnectionKeepsTheHiddenChannelsOfTheSecond()
        {
            IConnector connector = Read(_adapter).Connectors.Cast<IConnector>().Single();
            // The first connection has 8 input and 4 output bytes, the second 2 and 2.
            var connections = new[] { new EthernetIPConnection { uiTOSize = 8, uiOTSize = 4 }, new EthernetIPConnection { uiTOSize = 2, uiOTSize = 2 } };
            Action map = () =>
            {
                // Both counters restart at the first channels on each run of map and are passed by
                // ref, so each CreateMapping call can move them on for the next connection;
                // running map twice rebuilds the same channels.
                long lInput = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL, lOutput = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL;
                foreach (EthernetIPConnection connection in connections)
                    new ArrayMappingCreator().CreateMapping(connector, connection, ref lInput, ref lOutput);
            };
            map();
            // The hidden copy of the second connection's input array sits at 0x10030001.
            ((IParameter15)connector.HostParameterSet.GetParameter(0x10030001)).IoMapping.VariableMappings.AddMapping("Application.GVL.abIn", false);
            map();
            // The second run must leave exactly that one mapping in place, neither clearing nor
            // duplicating it.
            Assert.Equal(1, ((IParameter15)connector.HostParameterSet.GetParameter(0x10030001)).IoMapping.VariableMappings.Count);
        }
    }
}
