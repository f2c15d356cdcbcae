// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringServiceWriter
    {
        ITaggedServiceWriter GetServiceWriter();

        void EndExpressions();

        bool AddReadExpression(IAddressInfo ai, TypeClass expResultClass, ushort usVarId, out string stErrorMsg);

        void BeginExpressions();

        void CreateService(EMonitoringServiceCmd eRead);

        bool AddWriteExpression(IMonitoringExpression expression, out string stTrace);

        MonitoringErrorCode CheckForceReply(IServiceReader reader);

        bool AddForceExpression(IMonitoringExpression moniexp, out string stWarning);

        void WriteAppHeader(int applicationSessionId, Guid guidIdBefore);

        bool EmbedFlowExpression(IComplexNodeWriter cnode, IFlowVarRef flowvarref, int iId, bool bWrite);
    }
}
