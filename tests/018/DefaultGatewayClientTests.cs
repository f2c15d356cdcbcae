using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DefaultGatewayClient;
using Xunit;

namespace Tests.P018
{
    /// <summary>
    /// The default gateway client through its native library's stand-in (libGWClient.so) and the local
    /// gateway of this process on 127.0.0.1, which reaches the simulated devices.
    /// </summary>
    public class DefaultGatewayClientTests
    {
        private const string GATEWAY = "Tests018";
        private static readonly Guid TCPIP = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");
        private const long PARAM_PORT = 1;

        private static int GatewayPort()
        {
            LocalGateway gateway = ComponentManager.Singleton.GetSystemInstance<LocalGateway>();
            gateway.Start();
            return gateway.Port;
        }

        private static DefaultGatewayConnection Connect(int nPort)
        {
            IGatewayClient client = (IGatewayClient)ComponentManager.Singleton.CreateInstance(new Guid("{4bd7c207-e9d3-4f66-9361-898dceeec2b7}"));
            IGatewayDriver driver = client.GetGatewayDrivers().Single(d => d.DriverGuid == TCPIP);
            IGatewayParams parameters = driver.CreateParams();
            Assert.Equal("127.0.0.1", parameters[0]);
            parameters[PARAM_PORT] = (uint)nPort;
            DefaultGatewayConnection connection = (DefaultGatewayConnection)client.CreateConnection(driver, parameters);
            connection.EndConnect(connection.BeginConnect(null, null));
            return connection;
        }

        /// <summary>
        /// A device of the online manager is connected through a gateway of the TCP/IP driver and
        /// logged in (a session of the simulated device), answers the echo, and is disconnected.
        /// </summary>
        [Fact]
        public void ADeviceIsConnectedThroughTheGateway()
        {
            int nPort = GatewayPort();
            IOnlineManager3 onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == TCPIP);
            IGatewayParams parameters = driver.CreateParams();
            parameters[PARAM_PORT] = (uint)nPort;
            IGateway gateway = onlineMgr.AddGateway(GATEWAY, driver.DriverGuid, parameters);
            SimulatedDevice plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
            int nSessions = plc.SessionCount;
            IOnlineDevice device = onlineMgr.CreateOnlineDevice(GATEWAY, driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS));
            try
            {
                device.Connect();
                Assert.True(device.IsConnected);
                Assert.Equal(nSessions + 1, plc.SessionCount);
                TimeSpan duration;
                int nPayload;
                Assert.True(((IOnlineDevice17)device).SendEchoService(false, out duration, out nPayload));
            }
            finally
            {
                if (device.IsConnected)
                    device.Disconnect();
                onlineMgr.RemoveGateway(gateway.GatewayGuid);
            }
            Assert.Equal(nSessions, plc.SessionCount);
        }

        /// <summary>The devices behind the gateway are listed, all of them or those of a node name.</summary>
        [Fact]
        public void TheDevicesBehindTheGatewayAreListed()
        {
            SimulatedDevice other = SimulatedDevice.Add("0000.0018", "Plc018");
            DefaultGatewayConnection connection = Connect(GatewayPort());
            try
            {
                List<ITargetDescription> found = new List<ITargetDescription>();
                // the end is taken once the gateway answered (as the online manager does, from its callback)
                IAsyncResult result = connection.BeginEnumDevices((target, res) => { lock (found) found.Add(target); }, null, 0, null);
                result.AsyncWaitHandle.WaitOne();
                connection.EndEnumDevices(result);
                Assert.Contains(found, t => t.Address.ToString() == SimulatedDevice.DEFAULT_ADDRESS);
                Assert.Contains(found, t => t.Address.ToString() == "0000.0018" && ((IDeviceAddress2)t.Address).VolatileNodeName == "Plc018");

                found.Clear();
                result = connection.BeginResolveName("PLC018", 0, true, (target, res) => { lock (found) found.Add(target); }, null, null);
                result.AsyncWaitHandle.WaitOne();
                connection.EndResolveName(result);
                Assert.Equal("0000.0018", found.Single().Address.ToString());
            }
            finally
            {
                connection.EndDisconnect(connection.BeginDisconnect(null, null));
                SimulatedDevice.Remove(other);
            }
        }

        /// <summary>The end of a listing, taken at once, waits until the gateway has answered.</summary>
        [Fact]
        public void TheEndOfAListingTakenAtOnceWaitsForTheAnswer()
        {
            DefaultGatewayConnection connection = Connect(GatewayPort());
            try
            {
                List<ITargetDescription> found = new List<ITargetDescription>();
                ManualResetEvent ending = new ManualResetEvent(false);
                // the gateway's answer comes once the end has been called
                IAsyncResult result = connection.BeginEnumDevices((target, res) => { ending.WaitOne(); Thread.Sleep(100); lock (found) found.Add(target); }, null, 0, null);
                Task end = Task.Run(() => { ending.Set(); connection.EndEnumDevices(result); });
                Assert.True(end.Wait(10000));
                Assert.Contains(found, t => t.Address.ToString() == SimulatedDevice.DEFAULT_ADDRESS);
            }
            finally
            {
                connection.EndDisconnect(connection.BeginDisconnect(null, null));
            }
        }

        /// <summary>
        /// A gateway where nothing listens is not reached, a channel to an address where no device is
        /// finds no route, and a closed channel is no longer connected.
        /// </summary>
        [Fact]
        public void WhatCantBeReachedIsRefused()
        {
            int nPort = GatewayPort();
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int nUnused = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Assert.Throws<GWNotConnectedException>(() => Connect(nUnused));

            DefaultGatewayConnection connection = Connect(nPort);
            try
            {
                IChannel nowhere = connection.CreateChannel(new DeviceAddress("0000.7777"));
                Assert.Throws<OnlineManagerException>(() => nowhere.EndConnect(nowhere.BeginConnect(null, null)));

                IChannel channel = connection.CreateChannel(new DeviceAddress(SimulatedDevice.DEFAULT_ADDRESS));
                channel.EndConnect(channel.BeginConnect(null, null));
                Assert.True(channel.IsConnected);
                Assert.Equal(TargetByteOrder.LittleEndian, channel.ByteOrder);
                channel.EndDisconnect(channel.BeginDisconnect(null, null));
                Assert.False(channel.IsConnected);
            }
            finally
            {
                connection.EndDisconnect(connection.BeginDisconnect(null, null));
            }
        }
    }
}
