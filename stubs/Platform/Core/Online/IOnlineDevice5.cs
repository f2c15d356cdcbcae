// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice5 : PELTELOR.ElreVia.Core.Commands.IOnlineDevice4
    {
        bool IsConnected { get; }

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler AfterDeviceLogout;

        void SharedDisconnect(object arg0);

        PELTELOR.ElreVia.Core.IDeviceUserManagement CreateUserManagement();

        void SharedConnect(object arg0);

        void AddMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        bool HasProperty(PELTELOR.ElreVia.Core.TargetProperties tarp);

        void Disconnect();

        void Connect();

        PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressInUse();

        PELTELOR.ElreVia.Core.Online.IDeviceRightsManagement CreateRightsManagement();
    }
}
