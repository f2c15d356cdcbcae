// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMonitoringServiceWriter
    {
        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter GetServiceWriter();

        void EndExpressions();

        bool AddReadExpression(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, PELTELOR.ElreVia.Core.LanguageModel.TypeClass expResultClass, ushort usVarId, out string stErrorMsg);

        void BeginExpressions();

        void CreateService(PELTELOR.ElreVia.Utilities.EMonitoringServiceCmd eRead);

        bool AddWriteExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression expression, out string stTrace);

        PELTELOR.ElreVia.Core.Online.MonitoringErrorCode CheckForceReply(PELTELOR.ElreVia.Core.Online.IServiceReader reader);

        bool AddForceExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression moniexp, out string stWarning);

        void WriteAppHeader(int applicationSessionId, System.Guid guidIdBefore);

        bool EmbedFlowExpression(PELTELOR.ElreVia.Core.Online.IComplexNodeWriter cnode, PELTELOR.ElreVia.Core.LanguageModel.IFlowVarRef flowvarref, int iId, bool bWrite);
    }
}
