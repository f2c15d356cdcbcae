// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCMonitoringConnection
    {
        long ConnectionId { get; set; }

        object Value { get; set; }

        TypeClass TypeClass { get; set; }

        IOnlineVarRef OnlineVarRef { get; set; }
    }
}
