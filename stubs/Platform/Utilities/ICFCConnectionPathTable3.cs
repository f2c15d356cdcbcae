// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCConnectionPathTable3 : PELTELOR.ElreVia.Utilities.ICFCConnectionPathTable2
    {
        PELTELOR.ElreVia.Utilities.ICFCRoutingConnection GetConnection(long id);

        PELTELOR.ElreVia.CFCObject.ICFCPoint[] GetPoints(PELTELOR.ElreVia.CFCObject.ICFCRoutingConnection2 routingConn);

        void ClearConnectionPoints(PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Utilities.ICFCRoutingConnection> arg0);

        void CheckErrors(PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject implObject);
    }
}
