// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication13 : PELTELOR.ElreVia.Core.Online.IOnlineApplication12
    {
        event PELTELOR.ElreVia.Core.AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        void RemoveFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void AddFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void SuspendFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void ResumeFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);
    }
}
