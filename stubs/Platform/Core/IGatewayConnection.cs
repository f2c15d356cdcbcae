// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection
    {
        bool IsConnected { get; }

        IGatewayDriver Driver { get; }

        IChannel CreateChannel(IDeviceAddress addrDevice);

        void EndEnumDevices(IAsyncResult asyncResult);

        void EndConnect(IAsyncResult asyncResult);

        IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback callback, object state);

        void EndDisconnect(IAsyncResult asyncResult);

        IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

        IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);
    }
}
