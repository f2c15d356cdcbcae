// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class UnlockConnectionsAction
    {
        public UnlockConnectionsAction(object host, PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.CFCObject.ICFCRoutingConnection2> unlockedConnections)
        {
        }
    }
}
