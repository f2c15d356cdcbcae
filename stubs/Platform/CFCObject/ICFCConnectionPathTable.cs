// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCConnectionPathTable
    {
        PELTELOR.ElreVia.CFCObject.ICFCPoint[] GetPoints(object firstEq);

        System.Collections.IEnumerable GetConnections(long? nSelectedPageId);

        void RemoveConnection(PELTELOR.ElreVia.CFCObject.ICFCRoutingConnection2 routingConnection);

        void AddPoint(PELTELOR.ElreVia.Utilities.ICFCRoutingConnection routingConn, System.Drawing.Point point, PELTELOR.ElreVia.Utilities.PointFlags pointFlags, bool isJoint, bool isJoint4);

        bool ContainsConnection(PELTELOR.ElreVia.Utilities.ICFCRoutingConnection cccn);
        int Count { get; }

        void Clear();

        void ClearControlpoints();

        PELTELOR.ElreVia.Core.Objects.ICFCLineSegment GetLineSegment(System.Drawing.Point gridPoint);

        void RemovePoint(PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Utilities.ICFCRoutingConnection> arg0, PELTELOR.ElreVia.CFCObject.ICFCPoint end);

        PELTELOR.ElreVia.CFCObject.ICFCRoutingPath this[long nEntry] { get; }
    }
}
