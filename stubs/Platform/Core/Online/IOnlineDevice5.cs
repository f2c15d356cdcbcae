// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice5 : IOnlineDevice4
    {
        bool IsConnected { get; }

        event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        void SharedDisconnect(object arg0);

        IDeviceUserManagement CreateUserManagement();

        void SharedConnect(object arg0);

        void AddMonitoringExpression(IMonitoringExpression monexp);

        bool HasProperty(TargetProperties tarp);

        void Disconnect();

        void Connect();

        IDeviceAddress GetDeviceAddressInUse();

        IDeviceRightsManagement CreateRightsManagement();
    }
}
