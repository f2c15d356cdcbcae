// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection
    {
        bool IsConnected { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayDriver Driver { get; }

        PELTELOR.ElreVia.Core.IChannel CreateChannel(PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice);

        void EndEnumDevices(System.IAsyncResult asyncResult);

        void EndConnect(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginEnumDevices(PELTELOR.ElreVia.Core.Online.EnumDevicesCallback arg0, System.AsyncCallback arg1, object arg2);

        void EndDisconnect(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginDisconnect(System.AsyncCallback asyncCallback, object state);

        System.IAsyncResult BeginConnect(System.AsyncCallback asyncCallback, object state);
    }
}
