// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef6 : IOnlineVarRef5
    {
        IMonitoringExpression3 GetMonitoringExpression();
    }
}
