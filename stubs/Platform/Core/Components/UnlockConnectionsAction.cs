// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public class UnlockConnectionsAction
    {
        public UnlockConnectionsAction(object host, LList<ICFCRoutingConnection2> unlockedConnections)
        {
        }
    }
}
