// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway
    {
        PELTELOR.ElreVia.Core.Online.GatewayFlags Flags { get; }

        bool IsConnected { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayParams DriverParameters { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayDriver Driver { get; }

        System.Guid GatewayGuid { get; }

        string Name { get; }

        void Disconnect();

        void EndEnumDevices(System.IAsyncResult asyncRes);

        void Connect();

        void EndConnect(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginConnect(System.AsyncCallback callback, object state);

        PELTELOR.ElreVia.Core.Online.ITargetDescription[] GetCachedDevices();
        System.Guid DriverGuid { get; set; }

        void AddDeviceToCache(PELTELOR.ElreVia.Core.Online.ITargetDescription device);

        void RemoveDeviceFromCache(PELTELOR.ElreVia.Core.Online.ITargetDescription device);

        void ClearDeviceCache();
    }
}
