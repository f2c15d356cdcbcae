// Stand-in for the platform's CFC object plug-in: the routing table of a chart, the routed
// connections in the order they were added, each with the points of its path. It is not stored:
// a chart read back is routed again.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public class CFCConnectionPathTable : ICFCConnectionPathTable3
    {
        private List<ICFCRoutingConnection> _connections = new List<ICFCRoutingConnection>();
        private Dictionary<long, List<ICFCPoint>> _points = new Dictionary<long, List<ICFCPoint>>();

        private class Path : ICFCRoutingPath
        {
            public long ConnectionId { get; set; }
        }

        public int Count
        {
            get { return _connections.Count; }
        }

        public ICFCRoutingPath this[long nEntry]
        {
            get { return _points.ContainsKey(nEntry) ? new Path { ConnectionId = nEntry } : null; }
        }

        public ICFCRoutingConnection GetConnection(long id)
        {
            return _connections.FirstOrDefault(c => c.ConnectionId == id);
        }

        /// <summary>The connections of a page; all for no page.</summary>
        public ICFCRoutingConnection[] GetConnections(long? nSelectedPageId)
        {
            return _connections.Where(c => nSelectedPageId == null || !(c is ICFCRoutingConnection2)
                || ((ICFCRoutingConnection2)c).CorrespondingPageId == null || ((ICFCRoutingConnection2)c).CorrespondingPageId == nSelectedPageId).ToArray();
        }

        public bool ContainsConnection(ICFCRoutingConnection connection)
        {
            return connection != null && _points.ContainsKey(connection.ConnectionId);
        }

        public ICFCPoint[] GetPoints(object connection)
        {
            var routing = connection as ICFCRoutingConnection;
            List<ICFCPoint> points;
            return routing != null && _points.TryGetValue(routing.ConnectionId, out points) ? points.ToArray() : null;
        }

        public ICFCPoint[] GetPoints(ICFCRoutingConnection2 connection)
        {
            return GetPoints((object)connection);
        }

        public void AddPoint(ICFCRoutingConnection connection, Point point, PointFlags flags, bool bJoint, bool bJoint2)
        {
            List<ICFCPoint> points;
            if (!_points.TryGetValue(connection.ConnectionId, out points))
            {
                _connections.Add(connection);
                _points[connection.ConnectionId] = points = new List<ICFCPoint>();
            }
            points.Add(new CFCPoint { X = point.X, Y = point.Y, Flags = flags, IsJoint = bJoint || bJoint2 });
        }

        public void RemoveConnection(ICFCRoutingConnection connection)
        {
            _connections.RemoveAll(c => c.ConnectionId == connection.ConnectionId);
            _points.Remove(connection.ConnectionId);
        }

        /// <summary>Removes the end point from the paths of the connections.</summary>
        public void RemovePoint(LList<ICFCRoutingConnection> connections, ICFCPoint end)
        {
            foreach (ICFCRoutingConnection connection in connections)
            {
                List<ICFCPoint> points;
                if (end != null && _points.TryGetValue(connection.ConnectionId, out points))
                    points.RemoveAll(p => p.X == end.X && p.Y == end.Y);
            }
        }

        /// <summary>The paths of the connections (those the table holds) are to be routed again.</summary>
        public void ClearConnectionPoints(LList<ICFCRoutingConnection> connections)
        {
            foreach (ICFCRoutingConnection connection in connections)
            {
                List<ICFCPoint> points;
                if (connection != null && _points.TryGetValue(connection.ConnectionId, out points))
                    points.Clear();
            }
        }

        public void ClearControlpoints()
        {
            foreach (List<ICFCPoint> points in _points.Values)
                points.RemoveAll(p => p.IsControlpoint);
        }

        public void Clear()
        {
            _connections.Clear();
            _points.Clear();
        }

        /// <summary>Drops the paths of connections that the chart no longer holds.</summary>
        public void CheckErrors(ICFCRoutingImplementationObject implObject)
        {
            foreach (ICFCRoutingConnection connection in _connections.ToList())
            {
                if (!(implObject.Find(connection.ConnectionId) is ICFCConnection))
                    RemoveConnection(connection);
            }
        }

        /// <summary>No line segments are kept: a point of the grid meets none.</summary>
        public ICFCLineSegment GetLineSegment(Point gridPoint)
        {
            return null;
        }

        public object Clone()
        {
            var clone = (CFCConnectionPathTable)MemberwiseClone();
            clone._connections = new List<ICFCRoutingConnection>(_connections);
            clone._points = _points.ToDictionary(p => p.Key, p => new List<ICFCPoint>(p.Value));
            return clone;
        }
    }
}
