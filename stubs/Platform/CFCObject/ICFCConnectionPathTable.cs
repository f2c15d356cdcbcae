// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCConnectionPathTable : System.ICloneable
    {
        ICFCPoint[] GetPoints(object firstEq);

        ICFCRoutingConnection[] GetConnections(long? nSelectedPageId);

        void RemoveConnection(ICFCRoutingConnection routingConnection);

        void AddPoint(ICFCRoutingConnection routingConn, Point point, PointFlags pointFlags, bool isJoint, bool isJoint4);

        bool ContainsConnection(ICFCRoutingConnection cccn);
        int Count { get; }

        void Clear();

        void ClearControlpoints();

        ICFCLineSegment GetLineSegment(Point gridPoint);

        void RemovePoint(LList<ICFCRoutingConnection> connections, ICFCPoint end);

        ICFCRoutingPath this[long nEntry] { get; }
    }
}
