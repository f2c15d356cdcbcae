// Stand-in for the platform's CFC object plug-in: what the CFC editor's online monitoring keeps of a
// connection (its online value, or a constant value with its type class).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{1e4091d3-6357-4fba-8fcc-88a04e43b957}")]
    public class CFCMonitoringConnection : ICFCMonitoringConnection
    {
        public long ConnectionId { get; set; }

        public object Value { get; set; }

        public TypeClass TypeClass { get; set; }

        public IOnlineVarRef OnlineVarRef { get; set; }
    }
}
