// Stand-in for the platform's IOnlineVarRef interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef6 : IOnlineVarRef5
    {
        void ResetMonitoringValue();

        PELTELOR.ElreVia.Core.Online.IMonitoringExpression3 GetMonitoringExpression();
    }
}
