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

        IAsyncResult BeginEnumDevices(EnumDevicesCallback arg0, AsyncCallback arg1, object arg2);

        void EndDisconnect(IAsyncResult asyncResult);

        IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

        IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);
    }
}
