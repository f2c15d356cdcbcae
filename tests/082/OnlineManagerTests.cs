/*
 * Tests for the online manager, run against a simulated controller reached through the local
 * gateway driver. Connect is the shared harness: it registers a gateway under a fixed name,
 * creates and connects a device, runs the test body, then disconnects and removes the gateway even
 * when the body fails. The tests use this to check login sessions, gateway persistence in the
 * options, the device services, monitoring write/read/force, and the error from a disconnected
 * device. Tests that change the shared simulated device undo their changes. The last test covers
 * the tagged service format, round-tripping it through the writer and a reader made by the
 * component manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.OnlineManager;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Tests.P082
{
    public class OnlineManagerTests
    {
        /// <summary>
        /// Gateway name used both to register the gateway in Connect and to look it up again
        /// through a second online manager.
        /// </summary>
        private const string GATEWAY = "Tests082";

        /// <summary>A device of the online manager at the simulated controller, connected through the local gateway.</summary>
        private static IOnlineDevice Connect(Action<IOnlineDevice> job)
        {
            // Every call below goes through the one system-wide online manager, so a gateway left
            // behind here would still be there in later tests.
            IOnlineManager3 onlineMgr = (IOnlineManager3)PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr;
            // Single throws unless exactly one registered driver carries the local gateway GUID.
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            IGateway gateway = onlineMgr.AddGateway(GATEWAY, driver.DriverGuid, driver.CreateParams());
            // The device address comes from the driver, so the same simulated address works
            // whatever format this driver uses.
            IOnlineDevice device = onlineMgr.CreateOnlineDevice(GATEWAY, driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS));
            try
            {
                // Connect runs inside the try, so the gateway is removed even if connecting or the
                // test body throws.
                device.Connect();
                job(device);
            }
            finally
            {
                // Disconnect only if the device is still connected, so a body that has already
                // disconnected does not fail here.
                if (device.IsConnected)
                    device.Disconnect();
                onlineMgr.RemoveGateway(gateway.GatewayGuid);
            }
            // The device is returned after it has been disconnected, so callers can check its
            // state afterwards or use it as a disconnected device.
            return device;
        }

        [Fact]
        public void ADeviceBehindTheLocalGatewayIsLoggedInAndOut()
        {
            SimulatedDevice plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
            // The simulated controller is shared, so the session count is taken as a baseline
            // rather than expected to be zero.
            int nSessions = plc.SessionCount;
            IOnlineDevice device = Connect(d =>
            {
                Assert.True(d.IsConnected);
                Assert.Equal(nSessions + 1, plc.SessionCount);
            });
            Assert.False(device.IsConnected);
            // Back at the baseline: disconnecting logs the session out at the controller.
            Assert.Equal(nSessions, plc.SessionCount);
        }

        /// <summary>The gateways are kept in the user's options: another online manager reads them back.</summary>
        [Fact]
        public void GatewaysAreKeptInTheOptions()
        {
            Connect(device =>
            {
                // A fresh OnlineManager reads its gateways from the user's options, so finding
                // this one shows that AddGateway stored it there.
                IGateway3 gateway = (IGateway3)new OnlineManager().GetGateway(GATEWAY);
                Assert.Equal(LocalGatewayDriver.DRIVER_GUID, gateway.DriverGuid);
                Assert.Equal(LocalGatewayDriver.DEFAULT_ADDRESS, gateway.DriverParameters[LocalGatewayDriver.PARAM_ADDRESS]);
            });
            // After Connect has removed the gateway, a fresh manager no longer finds it, so
            // removal is stored in the options too.
            Assert.Null(new OnlineManager().GetGateway(GATEWAY));
        }

        /// <summary>The services of the device: its applications, the PLC shell, the logger and the echo.</summary>
        [Fact]
        public void TheServicesOfTheDeviceAreAnswered()
        {
            SimulatedDevice plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
            // The application is added to the shared simulated device before connecting; the
            // finally block removes it again.
            plc.Applications.Add(new SimulatedApplication("App082", ApplicationState.run));
            try
            {
                Connect(device =>
                {
                    string[] names;
                    ApplicationState[] states;
                    ((IOnlineDevice2)device).ReadApplicationList(out names, out states);
                    // The name and state arrays run in parallel, so the state is looked up at the
                    // index of the name.
                    Assert.Equal(ApplicationState.run, states[Array.IndexOf(names, "App082")]);

                    IPLCShellServiceHandler shell = ((IOnlineDevice7)device).CreatePLCShellServiceHandler();
                    // The shell command has to run before the logger is read: the log entry
                    // checked below comes from it.
                    Assert.Contains(plc.NodeName, shell.EndExecuteShellCommand(shell.BeginExecuteShellCommand(null, null, "rtsinfo")));

                    ILoggerServiceHandler logger = ((IOnlineDevice7)device).CreateLoggerServiceHandler();
                    string stLogger = logger.EndGetLoggerNames(logger.BeginGetLoggerNames(null, null)).Single();
                    // DateTime.MinValue converted to UTC asks for entries from the earliest
                    // possible time, so the whole log of the single logger is returned.
                    ILoggerEntries[] entries = logger.EndGetLoggerEntries(logger.BeginGetLoggerEntries(null, null, 0, DateTime.MinValue.ToUniversalTime(), stLogger)).ToArray();
                    Assert.Contains(entries, e => e.Info == "PLC shell: rtsinfo" && e.GetSeverity() == PELTELOR.ElreVia.Logging.LogSeverity.Information);
                    // The result is keyed by boxed uint, so the lookup below must use 2u; a boxed
                    // int 2 would not match.
                    Hashtable components = logger.EndGetComponentName(logger.BeginGetComponentName(null, null, new uint[] { 2 }));
                    Assert.Equal("CmpPlcShell", components[2u]);

                    TimeSpan duration;
                    int nPayload;
                    Assert.True(((IOnlineDevice17)device).SendEchoService(false, out duration, out nPayload));
                });
            }
            finally
            {
                // Removes the last application, which is the one added above.
                plc.Applications.RemoveAt(plc.Applications.Count - 1);
            }
        }

        /// <summary>A variable is written, read back and forced through the monitoring services.</summary>
        [Fact]
        public void AVariableIsWrittenReadAndForced()
        {
            SimulatedDevice plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
            Connect(device =>
            {
                // Each address names area 3 and the offset the test later reads in plc.Area(3);
                // the last argument matches the byte size of each value (4, 1 and 8).
                ImplicitMonitoringExpression variable = new ImplicitMonitoringExpression(
                    new ImplicitVarRef(Guid.NewGuid(), "PLC_PRG.nCount", new AbsoluteAddressInfo(3, 0x40, 255, 4)));
                ImplicitMonitoringExpression flag = new ImplicitMonitoringExpression(
                    new ImplicitVarRef(Guid.NewGuid(), "PLC_PRG.xOn", new AbsoluteAddressInfo(3, 0x48, 255, 1)));
                ImplicitMonitoringExpression real = new ImplicitMonitoringExpression(
                    new ImplicitVarRef(Guid.NewGuid(), "PLC_PRG.fValue", new AbsoluteAddressInfo(3, 0x50, 255, 8)));
                variable.PreparedRawValue = BitConverter.GetBytes(0x12345678);
                Execute(device, EMonitoringServiceCmd.EWrite, variable);
                // BitConverter uses the host's byte order on both sides, so 0x12345678 reads back
                // unchanged from offset 0x40.
                Assert.Equal(0x12345678, BitConverter.ToInt32(plc.Area(3), 0x40));

                // These values are placed straight into the controller memory, so the read below
                // shows the device's values and not ones the test wrote.
                plc.Area(3)[0x48] = 7;
                BitConverter.GetBytes(2.5).CopyTo(plc.Area(3), 0x50);
                IMonitoringServiceWriter read = MonH.CreateMonitoringServiceWriter(device);
                read.CreateService(EMonitoringServiceCmd.ERead);
                read.BeginExpressions();
                string stError;
                // The numbers 1, 2 and 3 are the variable ids that the read results carry back.
                Assert.True(read.AddReadExpression(variable.VarRef.AddressInfo, TypeClass.DInt, 1, out stError));
                Assert.True(read.AddReadExpression(flag.VarRef.AddressInfo, TypeClass.Byte, 2, out stError));
                Assert.True(read.AddReadExpression(real.VarRef.AddressInfo, TypeClass.LReal, 3, out stError));
                read.EndExpressions();
                MonitoringReadResult[] values = MonH.CreateMonitoringServiceReader(device, new IMonitoringExpression[] { variable, flag, real })
                    .GetValues(device.ExecuteService(read.GetServiceWriter())).ToArray();
                Assert.Equal(new ushort[] { 1, 2, 3 }, values.Select(v => v.VarId));
                Assert.Equal(0x12345678, BitConverter.ToInt32(values[0].Value, 0));
                Assert.Equal(new byte[] { 7 }, values[1].Value);
                Assert.Equal(2.5, BitConverter.ToDouble(values[2].Value, 0));

                // Forcing takes the prepared raw value, here 5, like the write above.
                variable.PreparedRawValue = BitConverter.GetBytes(5);
                Execute(device, EMonitoringServiceCmd.EForce, variable);
                Assert.True(plc.IsForced(3, 0x40));
                // Unforcing is a force service whose prepared value is Unforce, not a separate
                // command.
                variable.PreparedValue = PreparedValues.Unforce;
                Execute(device, EMonitoringServiceCmd.EForce, variable);
                Assert.False(plc.IsForced(3, 0x40));
                // After unforcing, the memory still holds the forced 5; only the forced flag is
                // cleared.
                Assert.Equal(5, BitConverter.ToInt32(plc.Area(3), 0x40));
            });
        }

        /// <summary>The directory of a device that is not connected is asked for: the end of the request reports the error.</summary>
        [Fact]
        public void DirectoryInfosOfADeviceNotConnectedEndWithTheError()
        {
            // Connect returns a device that has already been disconnected, so no connection is set
            // up for the service call below.
            IOnlineDevice device = Connect(d => { });
            IDirectoryFunctionService service = ((IOnlineDevice2)device).CreateDirFunctionService();
            IAsyncResult result = service.BeginGetDirectoryInfos(null, null, "$PlcLogic$", false);
            // The request completes within five seconds instead of hanging; the failure shows up
            // only when its result is ended.
            Assert.True(result.AsyncWaitHandle.WaitOne(5000));
            Assert.Throws<DeviceNotConnectedException>(() => service.EndGetDirectoryInfo(result));
        }

        /// <summary>
        /// Builds and runs a single-expression monitoring service: a write for EWrite and a force
        /// for any other command. The answer of ExecuteService is not checked.
        /// </summary>
        private static void Execute(IOnlineDevice device, EMonitoringServiceCmd cmd, IMonitoringExpression expression)
        {
            IMonitoringServiceWriter writer = MonH.CreateMonitoringServiceWriter(device);
            writer.CreateService(cmd);
            writer.BeginExpressions();
            string stError;
            // Fails the test if the writer refuses the expression; stError then holds the reason.
            Assert.True(cmd == EMonitoringServiceCmd.EWrite ? writer.AddWriteExpression(expression, out stError) : writer.AddForceExpression(expression, out stError));
            writer.EndExpressions();
            device.ExecuteService(writer.GetServiceWriter());
        }

        /// <summary>
        /// Tags written by the service writer are read back by the service reader the component
        /// manager creates: nested tags, aligned contents, a content longer than the short form of
        /// the size holds, in both byte orders.
        /// </summary>
        [Theory]
        [InlineData(TargetByteOrder.LittleEndian)]
        [InlineData(TargetByteOrder.BigEndian)]
        public void TaggedServicesAreReadBackAsWritten(TargetByteOrder order)
        {
            // The same byte order is passed to the writer and to the reader, so each run of the
            // theory checks one order end to end.
            TaggedServiceWriter writer = new TaggedServiceWriter(0x10000, 0xCD55, order, 0x11, 1, 7);
            writer.AddDataTag(1, ContentAlignment.Align42).Write((ushort)0xBEEF);
            IComplexNodeWriter outer = writer.AddComplexTag(0x81);
            outer.AddDataTag(2, ContentAlignment.Align40).Write(42u);
            // A 300-byte array whose byte i is i modulo 256.
            outer.AddDataTag(3, ContentAlignment.Align40).Write(Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());

            MemoryStream stream = new MemoryStream();
            writer.WriteTo(new BinaryWriter(stream));
            // Rewinds the stream so the reader starts at the header.
            stream.Position = 0;
            // Creates the reader factory from the component manager by its component GUID rather
            // than constructing a reader type directly.
            IServiceReaderFactory factory = (IServiceReaderFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9b6d311b-a19a-4882-b618-c5cb0cf9cb8d}"));
            IServiceReader reader = factory.Create(stream, order);
            Assert.Equal(0x11, reader.Header.CommandGroup);
            List<object> values = new List<object>();
            foreach (IServiceTagReader tag in reader)
            {
                values.Add(tag.TagId);
                // Tag 1 is a data tag holding the ushort; tag 0x81 is the complex tag, whose inner
                // tags are read in turn.
                if (tag.IsDataTag)
                    values.Add(tag.ReadUShort());
                else
                    foreach (IServiceTagReader inner in tag)
                        values.Add(inner.TagId == 2 ? (object)inner.ReadUInt() : inner.ReadBytes(300)[299]);
            }
            // Data tags and complex tags come back in the order they were written, with each
            // complex tag's children following its id.
            Assert.Equal(new object[] { 1, (ushort)0xBEEF, 0x81, 42u, (byte)43 }, values);
        }
    }
}
