// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCConnectionPathTable3 : ICFCConnectionPathTable2
    {
        ICFCRoutingConnection GetConnection(long id);

        ICFCPoint[] GetPoints(ICFCRoutingConnection2 routingConn);

        void ClearConnectionPoints(LList<ICFCRoutingConnection> arg0);

        void CheckErrors(ICFCRoutingImplementationObject implObject);
    }
}
