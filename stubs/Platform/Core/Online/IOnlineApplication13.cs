// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication13 : IOnlineApplication12
    {
        event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        void RemoveFlowExpression(IMonitoringExpression monexp);

        void AddFlowExpression(IMonitoringExpression monexp);

        void SuspendFlowExpression(IMonitoringExpression monexp);

        void ResumeFlowExpression(IMonitoringExpression monexp);
    }
}
