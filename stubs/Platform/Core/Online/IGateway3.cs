// Stand-in for the platform's IGateway interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway3 : IGateway2
    {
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
