// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef6 : PELTELOR.ElreVia.Core.Online.IOnlineVarRef5
    {
        PELTELOR.ElreVia.Core.IMonitoringExpression3 GetMonitoringExpression();
    }
}
