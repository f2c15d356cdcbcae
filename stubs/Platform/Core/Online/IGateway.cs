// Stand-in for the platform's IGateway interfaces: the members that the part implementing them has
// (082); the device communication editor (020) calls them all on an IGateway.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway
    {
        System.Guid GatewayGuid { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayDriver Driver { get; }

        void EndConnect(System.IAsyncResult asyncResult);

        PELTELOR.ElreVia.Core.Online.ITargetDescription[] GetCachedDevices();

        bool IsConnected { get; }

        void Disconnect();

        System.IAsyncResult BeginEnumDevices(PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndEnumDevices(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginResolveBlockDriverAddress(PELTELOR.ElreVia.Core.Online.BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndResolveBlockDriverAddress(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndResolveAddress(System.IAsyncResult asyncResult);

        string Name { get; set; }

        string DriverName { get; }

        System.Guid DriverGuid { set; get; }

        PELTELOR.ElreVia.Core.Online.IGatewayParams DriverParameters { get; set; }

        bool Matches(System.Guid guidDriver, PELTELOR.ElreVia.Core.Online.IGatewayParams parameters);

        void Connect();

        System.IAsyncResult BeginConnect(System.AsyncCallback callback, object state);

        void FinishResolveOperation(uint uiRemainingTimeoutMs, PELTELOR.ElreVia.Core.Online.GwClient.AdjustTimeoutUseCase useCase);

        void AddDeviceToCache(PELTELOR.ElreVia.Core.Online.ITargetDescription device);

        void RemoveDeviceFromCache(PELTELOR.ElreVia.Core.Online.ITargetDescription device);

        void ClearDeviceCache();

        PELTELOR.ElreVia.Core.Online.GatewayFlags Flags { get; set; }
    }
}
