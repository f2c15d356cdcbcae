// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCMonitoringConnection
    {
        long ConnectionId { get; set; }

        object Value { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass TypeClass { get; set; }

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef OnlineVarRef { get; set; }
    }
}
