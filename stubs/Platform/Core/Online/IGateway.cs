// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway
    {
        GatewayFlags Flags { get; }

        bool IsConnected { get; }

        IGatewayParams DriverParameters { get; }

        IGatewayDriver Driver { get; }

        Guid GatewayGuid { get; }

        string Name { get; }

        void Disconnect();

        void EndEnumDevices(IAsyncResult asyncRes);

        void Connect();

        void EndConnect(IAsyncResult asyncResult);

        IAsyncResult BeginConnect(AsyncCallback callback, object state);

        ITargetDescription[] GetCachedDevices();
        Guid DriverGuid { get; set; }

        void AddDeviceToCache(ITargetDescription device);

        void RemoveDeviceFromCache(ITargetDescription device);

        void ClearDeviceCache();
    }
}
