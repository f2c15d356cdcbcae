// Stand-in for a connection to the local gateway (see LocalGatewayClient). The connection is made
// only when the gateway's address names this machine; it lists and opens channels to the simulated
// devices.
using System;
using System.Net;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class LocalGatewayConnection : IGatewayConnection3
    {
        private readonly IGatewayDriver _driver;
        private readonly IGatewayParams _params;

        public LocalGatewayConnection(IGatewayDriver driver, IGatewayParams parameters)
        {
            _driver = driver;
            _params = parameters;
        }

        public IGatewayDriver Driver
        {
            get { return _driver; }
        }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// This stub never calls the asyncCallback of a connect or disconnect, unlike the .NET
        /// Begin/End pattern, which calls it on completion. Only Enumerate passes the callback on.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            string stAddress = _params == null ? null : _params[LocalGatewayDriver.PARAM_ADDRESS] as string;
            if (string.IsNullOrEmpty(stAddress))
                stAddress = LocalGatewayDriver.DEFAULT_ADDRESS;
            if (!IsThisMachine(stAddress))
                return new LocalAsyncResult(state, null, new GWNotConnectedException(string.Format("The gateway at '{0}' cannot be reached: the local gateway runs on this machine only.", stAddress)));
            IsConnected = true;
            return new LocalAsyncResult(state, null, null);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            ((LocalAsyncResult)asyncResult).End();
        }

        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            IsConnected = false;
            return new LocalAsyncResult(state, null, null);
        }

        public void EndDisconnect(IAsyncResult asyncResult)
        {
            ((LocalAsyncResult)asyncResult).End();
        }

        public IChannel CreateChannel(IDeviceAddress addrDevice)
        {
            if (!IsConnected)
                throw new GWNotConnectedException("The gateway is not connected.");
            return new LocalChannel(addrDevice);
        }

        /// <summary>Reports every simulated device to the callback.</summary>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return Enumerate(deviceCallback, asyncCallback, state, device => true);
        }

        public void EndEnumDevices(IAsyncResult asyncResult)
        {
            ((LocalAsyncResult)asyncResult).End();
        }

        /// <summary>Reports the simulated device whose address has the given components.</summary>
        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            string stAddress = SimulatedDevice.AddressFromBytes(byAddress);
            return Enumerate(deviceCallback, asyncCallback, state, device => string.Equals(device.Address, stAddress, StringComparison.OrdinalIgnoreCase));
        }

        public void EndResolveAddress(IAsyncResult asyncResult)
        {
            ((LocalAsyncResult)asyncResult).End();
        }

        /// <summary>The simulated devices have no block driver addresses; every device is reported.</summary>
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return Enumerate(deviceCallback, asyncCallback, state, device => true);
        }

        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
            ((LocalAsyncResult)asyncResult).End();
        }

        public void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult asyncResult, AdjustTimeoutUseCase useCase)
        {
        }

        /// <summary>
        /// Reports the devices that pass the filter on a thread of its own (as a gateway answers over
        /// the network), then completes and calls the callback.
        /// </summary>
        private IAsyncResult Enumerate(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state, Func<SimulatedDevice, bool> filter)
        {
            LocalAsyncResult result = new LocalAsyncResult(state, asyncCallback);
            IOnlineManager3 onlineMgr = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>() as IOnlineManager3;
            ThreadPool.QueueUserWorkItem(delegate
            {
                Exception exception = null;
                try
                {
                    foreach (SimulatedDevice device in SimulatedDevice.All)
                    {
                        if (onlineMgr == null || deviceCallback == null || !filter(device))
                            continue;
                        ITargetDescription description = onlineMgr.CreateTargetDescription2(new DeviceAddress(device.Address), new DeviceAddress(string.Empty),
                            device.TargetType, device.TargetId, device.TargetVersion, device.NodeName, device.DeviceName, device.VendorName);
                        deviceCallback(description, result);
                    }
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                result.Complete(exception);
            });
            return result;
        }

        /// <summary>"localhost", this machine's name, or an IP address of a loopback interface.</summary>
        private static bool IsThisMachine(string stAddress)
        {
            if (string.Equals(stAddress, "localhost", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(stAddress, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return true;
            IPAddress address;
            return IPAddress.TryParse(stAddress, out address) && IPAddress.IsLoopback(address);
        }
    }
}
