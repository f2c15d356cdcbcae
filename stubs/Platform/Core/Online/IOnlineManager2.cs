// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager2 : IOnlineManager
    {
        PELTELOR.ElreVia.Core.Online.IGateway GetGateway(string stName);

        PELTELOR.ElreVia.Core.Online.IGateway[] GetGateways();

        PELTELOR.ElreVia.Core.Online.IGateway AddGateway(string stName, System.Guid guidDriver, PELTELOR.ElreVia.Core.Online.IGatewayParams paramsDriver);

        PELTELOR.ElreVia.Core.Online.IGateway AddGateway(string stName, System.Guid guidGateway, System.Guid guidDriver, PELTELOR.ElreVia.Core.Online.IGatewayParams paramsDriver);

        void RemoveGateway(System.Guid guidGateway);

        void RemoveGateway(string stName);

        event PELTELOR.ElreVia.Core.DuringApplicationDownloadEventHandler DuringApplicationDownload;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationDownloadEventHandler AfterApplicationDownload;
        event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;
    }
}
