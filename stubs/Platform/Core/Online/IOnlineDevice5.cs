// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice5 : IOnlineDevice4
    {

        IDeviceUserManagement CreateUserManagement();

        void AddMonitoringExpression(IMonitoringExpression monexp);

        bool HasProperty(TargetProperties tarp);

        IDeviceRightsManagement CreateRightsManagement();
    }
}
