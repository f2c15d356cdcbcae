/*
 * Routes connections as horizontal and vertical paths on a grid of points. Callers register
 * connections with AddConnection (current and original start and end points) and blocked areas
 * with AddObstacle. RouteAllConnections then takes the pending connections in groups that share a
 * start point. For each group it floods distances outward from the start (PerformBroadcast), then
 * walks back from each end along falling distances (Acknowledge), merging into existing branches
 * where it meets them (PerformJoint). It rebuilds each route (WalkConnection) and writes its bends
 * and joints into a path table (FillRoutingPathTable). All grid state (flags, flood distances and
 * the connection indices at each point) lives in one SparsePointArray and is keyed by the index
 * GetIndex packs from a connection's original end point; the five parallel lists turn such an
 * index back into a connection ID.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Grid router behind IRoutingTable. The grid keeps no connection IDs, only packed indices, so
    /// every ID lookup goes back to the parallel lists filled by AddConnection.
    /// </summary>
    class RoutingTable : IRoutingTable
    {
        /// <summary>
        /// Bit shift GetIndex applies to X, leaving the low 16 bits for Y.
        /// </summary>
        private const int SHL = 16;

        /// <summary>
        /// Set once per start-point group in RouteAllConnections to a lazy query over that group's
        /// end points. The query yields every end point after the first that shares its cell
        /// (EndPoint equality compares only Point). PerformJoint reads it, so it must be assigned
        /// before Acknowledge runs.
        /// </summary>
        private IEnumerable<EndPoint> _duplicates;
        /// <summary>
        /// Page filter passed to path table queries and to every connection built with
        /// Common.CreateCFCRoutingConnection. It stays null until RouteAllConnections first assigns
        /// it.
        /// </summary>
        private long? _nPageId;

        /// <summary>
        /// The routing grid: per point flags, flood distances and the set of connection indices
        /// that pass through the point.
        /// </summary>
        private SparsePointArray _points = new SparsePointArray();
        /// <summary>
        /// Queue of points still to expand during a flood. Taking them first in, first out makes
        /// the flood breadth first, so the first distance written to a point is its shortest step
        /// count from the start.
        /// </summary>
        private LQueue<Point> _broadcast = new LQueue<Point>();
        /// <summary>
        /// This list and the four below it are parallel: AddConnection appends one entry to each,
        /// and the same position in every list describes the same connection. The current start and
        /// end points may differ from the original ones; EndPoint.Primary reports that difference
        /// for an end point.
        /// </summary>
        private LList<Point> _startPoints = new LList<Point>();
        private LList<Point> _originalStartPoints = new LList<Point>();
        private LList<Point> _originalEndPoints = new LList<Point>();
        private LList<Point> _endPoints = new LList<Point>();
        private LList<long> _connectionIds = new LList<long>();
        /// <summary>
        /// Connection indices that CheckCollisions reported. The set only grows, and an index is
        /// added at most once.
        /// </summary>
        private LHashSet<int> _collisions = new LHashSet<int>();
        /// <summary>
        /// IDs added through AddOffsetConnection. A locked, invalidated connection whose ID is here
        /// is not partly re-routed in RouteAllConnections; only its invalidation is dropped.
        /// </summary>
        private LList<long> _offsetConnectionIds = new LList<long>();
        /// <summary>
        /// Connections that could not be routed. The list is cleared before each flood phase of
        /// RouteAllConnections and is also filled by InitFromPathTable from table entries marked
        /// unroutable.
        /// </summary>
        private LList<IUnroutableConnection> _unroutableConnections = new LList<IUnroutableConnection>();
        /// <summary>
        /// Points where a locked connection's stored path was cut short at its end. The flood may
        /// enter them even when they carry an obstacle flag, and no temporary obstacles are placed
        /// above or below them.
        /// </summary>
        private LHashSet<Point> _intermediateEndPoints = new LHashSet<Point>();
        /// <summary>
        /// Positions in the parallel lists of connections RouteAllConnections leaves as they are.
        /// Their original end points still become extra flood targets when their start point is
        /// routed.
        /// </summary>
        private LList<int> _lockedConnectionIndices = new LList<int>();

        /// <summary>
        /// Packs a point into one int, with X in the upper bits and Y in the low 16. For example
        /// (3,5) gives 3 &lt;&lt; 16 = 196608, OR 5 = 196613. Results stay distinct only while Y
        /// lies in 0..65535. Applied to a connection's original end point, the result serves as
        /// that connection's index throughout the grid.
        /// </summary>
        internal int GetIndex(int x, int y)
        {
            return (x << (int)SHL) | (int)y;
        }

        /// <summary>
        /// Yields the IDs of colliding connections that pass through (x,y). Each connection index
        /// at the point is kept only if it is in _collisions. It is then mapped to an ID through
        /// _endPoints, the current end points, and indices with no matching current end point are
        /// skipped.
        /// </summary>
        public IEnumerable<long> GetCollisionConnectionIds(int x, int y)
        {
            int connectionIndex;

            IEnumerable<int> indices = _points.GetPointConnectionIndices(x, y);
            // A point with no connection indices yields nothing.
            if (indices == null || indices.Count() == 0)
                yield break;

            foreach (var index in indices)
            {
                connectionIndex = index;
                if (_collisions.Contains(connectionIndex))
                    if (_endPoints != null && _endPoints.Any(p => GetIndex(p.X, p.Y) == connectionIndex))
                    {
                        // The first registered connection whose end point packs to this index
                        // wins, so connections sharing an end point report the earliest ID.
                        var endpointIndex = _endPoints.IndexOf(_endPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
                        long connId = _connectionIds[endpointIndex];

                        yield return connId;
                    }
            }
        }
        /// <summary>
        /// Yields one ID per collision index, resolved through the original end points. An index
        /// with no matching original end point yields nothing. When several connections share an
        /// end point, the earliest registered one is reported.
        /// </summary>
        public IEnumerable<long> GetCollisionConnectionIds()
        {
            int connectionIndex;

            if (_collisions == null || _collisions.Count() == 0)
                yield break;

            foreach (var origIndex in _collisions)
            {
                connectionIndex = origIndex;

                if (_originalEndPoints != null && _originalEndPoints.Any(p => GetIndex(p.X, p.Y) == connectionIndex))
                {
                    var endpointIndex = _originalEndPoints.IndexOf(_originalEndPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
                    long connId = _connectionIds[endpointIndex];

                    yield return connId;
                }
            }
        }

        /// <summary>
        /// Passes straight through to the grid.
        /// </summary>
        public IEnumerable<Point> GetCeckpoints()
        {
            return _points.GetCeckpoints();
        }

        /// <summary>
        /// Creates a new point through APEnvironment. X and Y come from newPoint when it has a
        /// value and otherwise from originalPoint; Flags and IsJoint are copied. InitFromPathTable
        /// uses it to start a segment at a moved start without touching the table's own point.
        /// </summary>
        private ICFCPoint CloneCFCPoint(Point? newPoint, ICFCPoint originalPoint)
        {
            var newCfcPoint = APEnvironment.CreateCFCPoint();
            newCfcPoint.X = newPoint.HasValue ? newPoint.Value.X : originalPoint.X;
            newCfcPoint.Y = newPoint.HasValue ? newPoint.Value.Y : originalPoint.Y;
            newCfcPoint.Flags = originalPoint.Flags;
            newCfcPoint.IsJoint = originalPoint.IsJoint;
            return newCfcPoint;
        }

        /// <summary>
        /// Replays every connection the table holds for the current page into the grid. The corners
        /// of each connection get its flags under its connection index, and CalcIntermediatePoints
        /// fills the cells between them. Connections never registered with AddConnection are
        /// skipped. Unroutable entries are collected instead of drawn. When startPointConnection is
        /// given, the connection starting there counts as the one being re-routed from its end.
        /// bClearPointFlags wipes all grid flags first, so the grid then shows only the table's
        /// contents.
        /// </summary>
        public void InitFromPathTable(Point? startPointConnection, ICFCConnectionPathTable paths, bool bClearPointFlags)
        {
            // When a start point is given, every corner after the first of each replayed
            // connection receives ConnectionPoint below, not only the corners of the connection
            // starting there.
            bool connectionPoint = startPointConnection.HasValue;

            if (bClearPointFlags)
            {
                _points.ClearPointFlags();
            }
            foreach (ICFCRoutingConnection conn in paths.GetConnections(_nPageId))
            {
                ICFCPoint[] cfcPoints = paths.GetPoints(conn);
                // -1 means the connection was not registered here, and the table entry is ignored.
                int origConIndex = _connectionIds.IndexOf(conn.ConnectionId);
                if (origConIndex >= 0)
                {
                    Point origEndPoint = _originalEndPoints[origConIndex];
                    Point origStartPoint = _originalStartPoints[origConIndex];
                    // Only two-point unroutable entries become UnroutableConnection objects. Any
                    // unroutable entry is skipped for drawing, whatever its point count.
                    if (conn.IsUnroutable)
                    {
                        if (cfcPoints != null && cfcPoints.Count() == 2)
                        {
                            UnroutableConnection unroutableConn = new UnroutableConnection(cfcPoints.First().ToPoint(), cfcPoints.Last().ToPoint(), conn.ConnectionId);
                            _unroutableConnections.Add(unroutableConn);
                        }
                        continue;
                    }

                    //for StartPointFixConnection
                    var fix = (connectionPoint) ? conn.StartPoint.ToPoint() == startPointConnection.Value : false;
                    // The flag computed above is true only for the connection starting at
                    // startPointConnection; it keeps ConnectionPoint on its intermediate cells.
                    // bDelta marks a stored path whose ends no longer match the registered
                    // original points.
                    bool bDelta = false;

                    if (cfcPoints != null && cfcPoints.Length > 0)
                    {
                        int calcIndex = 0;

                        // Point.Empty means no original point was recorded, so that side is not
                        // compared. The delta case applies only to unlocked ICFCRoutingConnection2
                        // entries. The stored path is then drawn with its first corner moved to
                        // the original start and its last to the original end, under the index of
                        // the original end. For example, original start (10,3) and stored path
                        // (10,4),(10,8),(14,8): the first segment is filled from (10,3) to (10,8).
                        if (((origStartPoint != Point.Empty && cfcPoints.First().ToPoint() != origStartPoint) ||
                            (origEndPoint != Point.Empty && cfcPoints.Last().ToPoint() != origEndPoint))
                            && conn is ICFCRoutingConnection2 routingConn2 && !routingConn2.IsLocked)
                        {
                            bDelta = true;
                            calcIndex = GetIndex(origEndPoint.X, origEndPoint.Y);
                        }
                        else if (conn is ICFCRoutingConnection2 lockedConn && lockedConn.IsLocked) // if locked
                        {
                            // A locked path is drawn exactly as stored but indexed by its
                            // registered original end point.
                            calcIndex = GetIndex(origEndPoint.X, origEndPoint.Y);
                        }
                        else
                        {
                            // Otherwise the index comes from the stored path's own last point.
                            calcIndex = GetIndex(cfcPoints.Last().X, cfcPoints.Last().Y);
                        }

                        // Each pass handles the segment from point i to i+1. The break stops
                        // before indexing past the array. A one-point path therefore adds only the
                        // end flags written after the loop.
                        for (int i = 0; i < cfcPoints.Length; i++)
                        {
                            if (i + 1 == cfcPoints.Length)
                            {
                                break;
                            }

                            ICFCPoint startPoint = cfcPoints[i];

                            // With a start point given, the first corner loses ConnectionPoint and
                            // later corners gain it. Without one, every corner loses it, because
                            // the flag computed above is then false. The Flags of the objects
                            // returned by GetPoints are changed in place.
                            if ((connectionPoint) && (i > 0))
                            {
                                startPoint.Flags = startPoint.Flags | PointFlags.ConnectionPoint;
                            }
                            else if (!fix || (i == 0))
                            {
                                startPoint.Flags = startPoint.Flags & ~PointFlags.ConnectionPoint;
                            }

                            // A delta path records its first corner at the original start instead
                            // of the stored one.
                            _points.AddPointFlags(bDelta && i == 0 ? origStartPoint : startPoint.ToPoint(), startPoint.Flags, calcIndex);
                            // IsControlpoint is read from the table point and added as a flag of
                            // its own, since the stored Flags may not carry ControlPoint.
                            if (cfcPoints[i].IsControlpoint)  // set control point flag
                            {
                                _points.AddPointFlags(bDelta && i == 0 ? origStartPoint : startPoint.ToPoint(), PointFlags.ControlPoint, calcIndex);
                            }

                            // The clone exists only for the first segment of a delta path, so the
                            // cells filled in begin at the original start.
                            ICFCPoint cfcStartPoint = (bDelta && i == 0) ? CloneCFCPoint(origStartPoint, cfcPoints[i]) : null;

                            // The flag computed above becomes inclJoints, so only the connection
                            // starting at startPointConnection keeps ConnectionPoint on cells
                            // between corners.
                            CalcIntermediatePoints(cfcStartPoint ?? cfcPoints[i], cfcPoints[i + 1], calcIndex, fix);
                        }

                        // The last corner keeps its stored flags but moves to the original end for
                        // a delta path.
                        PointFlags endFlags = cfcPoints.Last().Flags;
                        Point endPoint = (bDelta) ? origEndPoint : cfcPoints.Last().ToPoint();

                        _points.AddPointFlags(endPoint, endFlags, calcIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Marks every cell strictly between two corners with through-flags under the connection
        /// index: Left|Right when the Y values match, otherwise Up|Down with the column taken from
        /// startPoint.X. startX and endX hold the lower and upper coordinate along the segment's
        /// axis; for vertical lines these are Y values. For example, (2,5) to (6,5) flags (3,5),
        /// (4,5) and (5,5) with Left|Right.
        /// </summary>
        private void CalcIntermediatePoints(ICFCPoint startPoint, ICFCPoint endPoint, int index, bool inclJoints)
        {
            int startX = 0;
            int endX = 0;

            PointFlags lineFlags;
            if (startPoint.Y == endPoint.Y) // horizontal line
            {
                lineFlags = PointFlags.Left | PointFlags.Right | PointFlags.ConnectionPoint;

                if (startPoint.X < endPoint.X)
                {
                    startX = startPoint.X;
                    endX = endPoint.X;
                }
                else
                {
                    startX = endPoint.X;
                    endX = startPoint.X;
                }
            }
            else // vertical Line
            {
                lineFlags = PointFlags.Up | PointFlags.Down | PointFlags.ConnectionPoint;

                if (startPoint.Y < endPoint.Y)
                {
                    startX = startPoint.Y;
                    endX = endPoint.Y;
                }
                else
                {
                    startX = endPoint.Y;
                    endX = startPoint.Y;
                }
            }

            // ConnectionPoint stays on the intermediate cells only when the caller asks for it.
            if (!inclJoints)
            {
                lineFlags &= ~PointFlags.ConnectionPoint;
            }

            for (int i = startX + 1; i < endX; i++)
            {
                if (startX + 1 >= endX)
                {
                    break;
                }

                Point point = (lineFlags.HasFlag(PointFlags.Left | PointFlags.Right)) ? new Point(i, startPoint.Y) : new Point(startPoint.X, i);
                // Keeps the end corner itself from receiving through-flags; the corners get their
                // flags from the caller.
                if (!(point == endPoint.ToPoint()))
                {
                    _points.AddPointFlags(point, lineFlags, index);

                }

            }

            // Corners one step apart have no cells between them, so on a horizontal line the link
            // is written directly: Right on startPoint and Left on endPoint, unless already
            // present. For example, (4,7) to (5,7) gives (4,7) Right and (5,7) Left. The
            // neighbour-based ID queries need these flags to see the link. Vertical neighbours get
            // nothing here.
            if (startX + 1 == endX)
            {
                if (lineFlags.HasFlag(PointFlags.Left | PointFlags.Right))
                {
                    if (!startPoint.Flags.HasFlag(PointFlags.Right))
                    {
                        _points.AddPointFlags(startPoint.ToPoint(), PointFlags.Right, index);
                    }
                    if (!endPoint.Flags.HasFlag(PointFlags.Left))
                    {
                        _points.AddPointFlags(endPoint.ToPoint(), PointFlags.Left, index);
                    }
                }
            }
        }

        /// <summary>
        /// Recorded only; RouteAllConnections reads the list when it sorts out locked, invalidated
        /// connections.
        /// </summary>
        public void AddOffsetConnection(long nConnectionId)
        {
            _offsetConnectionIds.Add(nConnectionId);
        }

        /// <summary>
        /// Appends one entry to each parallel list at the same position. That position is the only
        /// link between a connection's points and its ID. The asserts check the counts in debug
        /// builds only. Nothing rejects a repeated ID, and later IndexOf lookups find the first
        /// entry.
        /// </summary>
        public void AddConnection(Point startPoint, Point originalStartPoint, Point endPoint, Point originalEndPoint, long connectionId)
        {
            _startPoints.Add(startPoint);

            _originalStartPoints.Add(originalStartPoint);
            _originalEndPoints.Add(originalEndPoint);
            _endPoints.Add(endPoint);
            _connectionIds.Add(connectionId);

            Debug.Assert(_startPoints.Count == _endPoints.Count);
            Debug.Assert(_startPoints.Count == _connectionIds.Count);
        }

        /// <summary>
        /// Flags every cell of the rectangle as Obstacle: columns Left up to but not including Left
        /// + Width, rows likewise. A rectangle of zero width or height adds nothing. The -1 index
        /// is used throughout for flags that belong to no connection.
        /// </summary>
        public void AddObstacle(Rectangle rect)
        {
            for (int x = rect.Left; x < rect.Left + rect.Width; x++)
            {
                for (int y = rect.Top; y < rect.Top + rect.Height; y++)
                {
                    _points.AddPointFlags(x, y, PointFlags.Obstacle, -1);
                }
            }
        }

        /// <summary>
        /// Convenience overload for coordinates used by the flood.
        /// </summary>
        private bool IsIntermediateEndPoint(int candidateX, int candidateY)
        {
            return IsIntermediateEndPoint(new Point(candidateX, candidateY));
        }

        /// <summary>
        /// True for points where a locked connection's path was cut back during
        /// RouteAllConnections.
        /// </summary>
        private bool IsIntermediateEndPoint(Point candidate)
        {
            return _intermediateEndPoints.Contains(candidate);
        }

        /// <summary>
        /// Routes all pending connections grouped by shared start point. For each group it floods
        /// distances, walks every end back, merges branches into joints, and writes the routes to
        /// the path table, if an implementation object is given. It returns false once any flood
        /// times out. Locked, unchanged connections are kept as they are, and their end points are
        /// only added as extra flood targets.
        /// </summary>
        public bool RouteAllConnections(DateTime? breakAfter, TimeSpan? maxBroadcastTime, ICFCRoutingImplementationObject implObject, TimeSpan? breakAfterAdvancedMode, long? nPageId, LHashSet<long> invalidatedConnections)
        {
            // Stored first because every table lookup and InitFromPathTable call below filters by
            // it.
            _nPageId = nPageId;
            // connections holds the positions still to route, in registration order.
            // routedConnections holds, per group, pairs of connection index and original end
            // point. lockedConnections holds the original starts of locked connections that are
            // being partly re-routed.
            LList<int> connections = new LList<int>();
            LList<KeyValuePair<int, Point>> routedConnections = new LList<KeyValuePair<int, Point>>();
            LList<Point> lockedConnections = new LList<Point>();

            Debug.Assert(_startPoints.Count == _endPoints.Count);

            // The table's error check runs once, before any connection is classified.
            if (implObject != null && implObject.RoutingPaths is ICFCConnectionPathTable3 pTable)
                pTable.CheckErrors(implObject);
            // Decides for each registered connection whether it is routed now.
            // invalidatedConnections is read without a null check on the extended table path and
            // in the grouping loop, so callers must pass a set. Any connection with an extended
            // table entry that is not in that set, locked or not, goes to _lockedConnectionIndices
            // and is kept as stored.
            for (int i = 0; i < _startPoints.Count; i++)
            {
                if ((implObject != null) && (implObject.RoutingPaths is ICFCConnectionPathTable3 pt3))
                {
                    var conn3 = pt3.GetConnection(_connectionIds[i]) as ICFCRoutingConnection2;
                    if (conn3 != null)
                    {
                        if (conn3.IsLocked && invalidatedConnections.Contains(conn3.ConnectionId)) // modified
                        {
                            ICFCPoint[] points = implObject.RoutingPaths.GetPoints(conn3);
                            // Locked and invalidated with a moved start: the stored path's last
                            // point is removed, the connection is re-routed, and its original
                            // start is remembered so InitFromPathTable later treats that start
                            // specially.
                            if (_originalStartPoints[i] != _startPoints[i] && !_offsetConnectionIds.Contains(conn3.ConnectionId))
                            {
                                ICFCPoint start = points.Last();
                                connections.Add(i);
                                implObject.RoutingPaths.RemovePoint(new LList<ICFCRoutingConnection> { conn3 }, start);
                                lockedConnections.Add(_originalStartPoints[i]);
                            }
                            else if (_originalEndPoints[i] != _endPoints[i] && !_offsetConnectionIds.Contains(conn3.ConnectionId))
                            {
                                // Locked and invalidated with a moved end: the stored path's first
                                // point is removed. The new first point becomes an intermediate
                                // end point the flood may step onto.
                                ICFCPoint end = points.First();
                                connections.Add(i);

                                implObject.RoutingPaths.RemovePoint(new LList<ICFCRoutingConnection> { conn3 }, end);
                                points = implObject.RoutingPaths.GetPoints(conn3);
                                lockedConnections.Add(_originalStartPoints[i]);
                                if (points != null)
                                    _intermediateEndPoints.Add(points.First().ToPoint());
                            }
                            else
                            {
                                // Locked and invalidated, but neither point moved or the
                                // connection is an offset one: only its invalidation is removed,
                                // which changes the caller's set. It is neither routed nor kept as
                                // a locked index.
                                invalidatedConnections.Remove(conn3.ConnectionId);
                            }
                        }
                        else if (!conn3.IsLocked && invalidatedConnections.Contains(conn3.ConnectionId)) //modified
                        {
                            connections.Add(i);
                            // Unlocked and invalidated: the table entry is dropped so the new
                            // route is written from scratch.
                            implObject.RoutingPaths.RemoveConnection(conn3);
                        }
                        else
                        {
                            _lockedConnectionIndices.Add(i);
                        }
                    }
                    else if (conn3 == null)
                    {
                        // The extended table has no entry for this ID, so it is routed.
                        connections.Add(i);
                    }
                }
                else if (implObject != null) //if routepath doesn't support connection3
                {
                    // Without the extended table, only connections the table does not yet hold are
                    // routed.
                    var conn = Common.CreateCFCRoutingConnection(_connectionIds[i], _nPageId);
                    if (!implObject.RoutingPaths.ContainsConnection(conn))  //just add all connections that are new to routing table.
                    {
                        connections.Add(i);
                    }
                } else //default just compute everything
                {
                    // With no implementation object, every registered connection is routed.
                    connections.Add(i);
                }
            }

            // Counted down for each connection that ends up unroutable. It decides below whether
            // joints on locked paths are checked and whether the grid is reloaded from the table.
            var numberOfConnectionsToRoute = connections.Count;
            // Unroutable entries from earlier runs and from table reloads are dropped before
            // routing.
            _unroutableConnections.Clear();

            // perform broadcasting
            bool success = true;

            // Absolute deadline for the whole run. Once it passes, PerformBroadcast returns false
            // and routing stops.
            var endOfAdvancedMode = breakAfterAdvancedMode.HasValue ? DateTime.Now + breakAfterAdvancedMode : null;

            // Each pass routes one group: the first remaining connection and every later one that
            // shares its start point.
            while (connections.Count > 0)
            {
                routedConnections = new LList<KeyValuePair<int, Point>>();

                // _init is static, so it is shared by every instance. The first time any instance
                // reaches this point with an implementation object it is cleared.
                if (_init && implObject != null)
                {
                    if(implObject.RoutingPaths.Count > 0 && numberOfConnectionsToRoute == 0)
                    {
                        InitFromPathTable(null, implObject.RoutingPaths, false);
                        _init = false;
                        break;
                    }
                    _init = false;
                }


                // The first remaining connection leads the group. startIndex is that connection's
                // index, packed from its original end point. It is also stamped on the start cell
                // below.
                Point startPoint = _startPoints[connections[0]];
                Point startPointOriginal = _originalStartPoints[connections[0]];
                Point originalEndPoint = _originalEndPoints[connections[0]];

                // endPoints feeds the walk-back, endPointsSet answers neighbour tests quickly, and
                // broadcastEndPoints lists the flood targets, which can also include locked ends.
                LList<EndPoint> endPoints = new LList<EndPoint>();
                LHashSet<Point> endPointsSet = new LHashSet<Point>();
                LList<Point> broadcastEndPoints = new LList<Point>();
                int startIndex = GetIndex(originalEndPoint.X, originalEndPoint.Y);
                endPoints.Add(new EndPoint(_endPoints[connections[0]], startIndex, _originalEndPoints[connections[0]]));
                endPointsSet.Add(_endPoints[connections[0]]);
                broadcastEndPoints.Add(_endPoints[connections[0]]);
                routedConnections.Add(new KeyValuePair<int, Point>(startIndex, _originalEndPoints[connections[0]]));
                connections.RemoveAt(0);

                // Adds the other connections with the same start that are new to the table or
                // invalidated. RemoveAt followed by i-- keeps the scan from skipping the next
                // entry. Connections with the same start that fail the test stay in the list and
                // may lead a later group.
                for (int i = 0; i < connections.Count; i++)
                {
                    if (startPoint == _startPoints[connections[i]])
                    {
                        long conId = _connectionIds[connections[i]];

                        if ((implObject != null && !implObject.RoutingPaths.ContainsConnection(Common.CreateCFCRoutingConnection(conId, _nPageId)))
                            || invalidatedConnections.Contains(conId)) // calc only recalculated routes (changed)
                        {
                            int index = connections[i];
                            int endPointIndex = GetIndex(_originalEndPoints[index].X, _originalEndPoints[index].Y);
                            endPoints.Add(new EndPoint(_endPoints[index], endPointIndex, _originalEndPoints[index]));
                            endPointsSet.Add(_endPoints[index]);
                            broadcastEndPoints.Add(_endPoints[index]);
                            routedConnections.Add(new KeyValuePair<int, Point>(endPointIndex, _originalEndPoints[index]));
                            connections.RemoveAt(i);
                            i--;
                        }
                    }
                }

                // Ends of kept connections with this start become flood targets only. The flood
                // goes on until it reaches them, but they are not walked back.
                foreach (int index in _lockedConnectionIndices)
                {
                    if (startPoint == _startPoints[index])
                    {
                        broadcastEndPoints.Add(_originalEndPoints[index]);
                    }
                }

                // The start and the original ends lose Obstacle so the flood can leave and reach
                // them. The flag is restored after the walk-back.
                _points.ClearPointFlags(startPoint, PointFlags.Obstacle);

                foreach (EndPoint endPoint in endPoints)
                {
                    _points.ClearPointFlags(endPoint.OriginalEndPoint, PointFlags.Obstacle);
                }

                // adding temporary obstacles for the nearest starting and ending points
                _points.AddPointFlags(startPoint.X, startPoint.Y - 1, PointFlags.TempObstacle, -1);
                // Blocking the cells directly above and below the start keeps the flood from
                // leaving the start vertically.
                _points.AddPointFlags(startPoint.X, startPoint.Y + 1, PointFlags.TempObstacle, -1);

                // The same blocking is applied above and below each target, except on a side where
                // the neighbour is another target of this group, or when the target is an
                // intermediate end point. For example, with ends at (20,5) and (20,6), neither is
                // blocked by the other.
                foreach (Point endPoint in broadcastEndPoints)
                {
                    Point nearestStartPointUpper = new Point(endPoint.X, endPoint.Y - 1);
                    Point nearestStartPointLower = new Point(endPoint.X, endPoint.Y + 1);

                    if (!endPointsSet.Contains(nearestStartPointUpper) && !IsIntermediateEndPoint(endPoint))
                    {
                        _points.AddPointFlags(nearestStartPointUpper, PointFlags.TempObstacle, -1);
                    }

                    if (!endPointsSet.Contains(nearestStartPointLower) && !IsIntermediateEndPoint(endPoint))
                    {
                        _points.AddPointFlags(nearestStartPointLower, PointFlags.TempObstacle, -1);
                    }
                }

                // set the start point(s) to visited
                _points.AddPointFlags(startPoint, _points.GetPointFlags(startPoint), startIndex);
                // Passing a cell's own flags back adds nothing but the connection index, which
                // stamps each end cell with its connection.
                foreach (EndPoint endPoint in endPoints)
                {
                    _points.AddPointFlags(endPoint.Point, _points.GetPointFlags(endPoint.Point), endPoint.Index);
                }

                // clear visited points from previous calculations
                _points.ClearPointFlags(PointFlags.ConnectionPoint);

                // start broadcast processing
                StartBroadcast(startPoint);

                // The flood limit is twice the largest Manhattan distance from the start to any
                // target, and PerformBroadcast caps it at 500. For example, start (2,3) and target
                // (10,7) give 8 + 4 = 12, so the limit is 24.
                short maxDistance = 0;
                foreach (Point point in broadcastEndPoints)
                {
                    short distance = (short)(Math.Abs(startPoint.X - point.X) + Math.Abs(startPoint.Y - point.Y));
                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                    }
                }

                // Per-group time budget measured from now.
                DateTime? breakAfterTotal;
                if (maxBroadcastTime.HasValue && maxBroadcastTime.HasValue)
                {
                    breakAfterTotal = DateTime.Now + maxBroadcastTime.Value;
                }
                else
                {
                    breakAfterTotal = null;
                }

                // Inside PerformBroadcast only the last deadline, endOfAdvancedMode, is checked.
                bool broadcastSuccess = PerformBroadcast(broadcastEndPoints, (short)(2 * maxDistance), breakAfter, breakAfterTotal, endOfAdvancedMode);

                // A failed flood comes only from the deadline. Every end of the group becomes
                // unroutable and no further group is tried; the connections still pending are
                // marked unroutable after the loop.
                if (!broadcastSuccess)
                {
                    // if the broadcast process does not reached all connection points, 
                    // then mark these connection points as unroutable
                    foreach (EndPoint endPoint in endPoints)
                    {
                        AddUnroutableConnection(startPointOriginal, endPoint.OriginalEndPoint, routedConnections);
                        numberOfConnectionsToRoute--;
                    }

                    success = false;
                    break;
                }

                // Reloads the stored routes into the grid between flood and walk-back, so the walk
                // can see existing branches to join. The group's start is passed when it belongs
                // to a locked connection being partly re-routed.
                if (implObject != null)
                    InitFromPathTable(lockedConnections.Contains(startPointOriginal) ? startPointOriginal : (Point?)null, implObject.RoutingPaths, false);


                // find duplicate end points
                _duplicates = from p in endPoints
                              group p by p into grp
                              from p in grp.Skip(1)
                              select p;
                // A repeated end cell gets ConnectionPoint, so the later walk from it finds the
                // cell marked at once and tries to join the earlier path.
                foreach (EndPoint point in _duplicates)
                {
                    _points.AddPointFlags(point.Point, PointFlags.ConnectionPoint, -1);
                }

                // walk back from end to start
                foreach (EndPoint endPoint in from p in endPoints orderby p.Primary descending select p)
                {
                    // Primary ends, whose current point differs from the original, are walked
                    // first. The second argument is the column halfway between start and end where
                    // a horizontal walk starts preferring vertical moves. For example, start X 4
                    // and end X 20 give 12.
                    if (!Acknowledge(endPoint, (startPoint.X + endPoint.Point.X) / 2, startPoint))
                    {
                        // could not walk through the graph from end to start
                        AddUnroutableConnection(startPointOriginal, endPoint.OriginalEndPoint, routedConnections);
                        numberOfConnectionsToRoute--;
                    }
                }

                // restore the obstacles of the start and end points
                _points.AddPointFlags(startPoint, PointFlags.Obstacle, -1);
                // Puts back the Obstacle flags cleared before the flood on the original end
                // points.
                foreach (EndPoint point in endPoints)
                {
                    _points.AddPointFlags(point.OriginalEndPoint, PointFlags.Obstacle, -1);
                }

                // establish route table and handle cross connection points
                foreach (KeyValuePair<int, Point> routedCons in routedConnections)
                {
                    // Rebuilds each surviving route from its original start to its original end.
                    // With bCompleteRoute only the arm to the start's right is tried, which fits
                    // the cells above and below the start having been blocked. The returned arm
                    // starts at the start's neighbour.
                    IEnumerable<Point> route = WalkConnection(routedCons.Key, startPointOriginal, routedCons.Value, true);
                    if (route != null)
                    {
                        // The public WalkConnection returns either an LList or null, so the cast
                        // holds, and the start is put in front when the arm lacks it.
                        if (!route.Any(p => p.X == startPointOriginal.X && p.Y == startPointOriginal.Y))
                            ((LList<Point>) route).Insert(0, startPointOriginal);
                    }
                    // The ID is found through the original end point. A null route makes
                    // FillRoutingPathTable write nothing.
                    if (implObject != null)
                        FillRoutingPathTable(_connectionIds[_originalEndPoints.IndexOf(routedCons.Value)], route, implObject.RoutingPaths);
                    // A connection that has just been written is taken off the unroutable list
                    // when an entry with this group's current start and the same original end
                    // exists.
                    Func<IUnroutableConnection, bool> pred = p => p.StartPoint == startPoint && p.EndPoint == routedCons.Value;
                    if(_unroutableConnections.Any(pred))
                    {
                        _unroutableConnections.Remove(_unroutableConnections.First(pred));
                    }
                }

                // clear temporary obstacles
                _points.ClearPointFlags(PointFlags.TempObstacle);
            }

            // Joint marks on locked paths are checked only if some connection was counted as
            // routed.
            if (numberOfConnectionsToRoute > 0 && implObject != null)
            {
                CheckJointsOnLockedConnections(implObject, nPageId);
            }

            // When nothing was routed or the flood timed out, the grid is reloaded from the table
            // so it matches what the table stores.
            if (numberOfConnectionsToRoute == 0 || !success)
            {
                if (_startPoints.Count > 0 && implObject != null)
                {
                    InitFromPathTable(null, implObject.RoutingPaths, false);
                }
            }
           
            // Clears the shared flag even when the loop never ran.
            if(_init)
            {
                _init = false;
            }

            // Connections never reached after a timeout are recorded with their current start and
            // end points.
            if (!success)
            {
                // unable to calc a connection
                foreach (int index in connections)
                {
                    var start = _startPoints[index];
                    var end = _endPoints[index];
                    AddUnroutableConnection(start, end, routedConnections);
                }
            }

            // Collisions are computed after every run, whatever the outcome.
            CheckCollisions();

            // The unroutable list is written back to the table, which also rebuilds the grid from
            // it.
            if (implObject != null)
                SaveUnroutableConnections(implObject);

            return success;
        }

        /// <summary>
        /// For every locked connection on the page, each point the table marks as a joint is
        /// checked against the grid. If fewer than three of its four neighbours carry connections,
        /// the joint bit is cleared in the grid and IsJoint is cleared on the table point.
        /// </summary>
        private void CheckJointsOnLockedConnections(ICFCRoutingImplementationObject implementationObject, long? nPageId)
        {
            var routingTable = implementationObject.RoutingPaths;
            var routingConnections = routingTable.GetConnections(nPageId);
            // A page with no connection list leaves everything unchanged.
            if (routingConnections == null)
                return;

            var lockedRoutingConnections = routingConnections.Where(p => p is ICFCRoutingConnection2 ipr2 && ipr2.IsLocked);

            foreach (var connection in lockedRoutingConnections)
            {
                var points = routingTable.GetPoints(connection);

                foreach (var point in points)
                {
                    if (point.IsJoint && !IsJointByConnections(point.ToPoint()))
                    {
                        _points.ClearPointFlags(point.X, point.Y, SparsePointArray.FlagsOffset);
                        point.IsJoint = false;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the four orthogonal neighbours that report any connection ID; three or more count
        /// as a joint. For example, a T shape with used cells left, right and below gives 3, while
        /// a straight line gives 2.
        /// </summary>
        private bool IsJointByConnections(Point pt)
        {
            var count = 0;
            if (GetConnectionIds(pt.X, pt.Y - 1).Any())
                count++;
            if (GetConnectionIds(pt.X, pt.Y + 1).Any())
                count++;
            if (GetConnectionIds(pt.X - 1, pt.Y).Any())
                count++;
            if (GetConnectionIds(pt.X + 1, pt.Y).Any())
                count++;

            return count >= 3;
        }

        /// <summary>
        /// Records an unroutable connection whose ID is looked up from its original end point, so
        /// endPoint must be one of those. The connection's index is removed from routedConnections,
        /// so no route is written for it, and from every grid cell.
        /// </summary>
        private void AddUnroutableConnection(Point startPoint, Point endPoint, LList<KeyValuePair<int, Point>> routedConnections)
        {
            int index = GetIndex(endPoint.X, endPoint.Y);
            _unroutableConnections.Add(new UnroutableConnection(startPoint, endPoint, _connectionIds[_originalEndPoints.IndexOf(endPoint)]));
            routedConnections.RemoveAll(p => p.Key == index);
            _points.ClearConnectionIndices(index);
        }

        /// <summary>
        /// Replaces each unroutable connection in the table with a fresh two-point entry from start
        /// to end, flagged IsUnroutable. With the extended table an existing entry is reused after
        /// its points are cleared and its lock is released. Otherwise a new connection object is
        /// built for the ID.
        /// </summary>
        private void SaveUnroutableConnections(ICFCRoutingImplementationObject implObject)
        {
            foreach (UnroutableConnection conn in _unroutableConnections)
            {
                GetIndex(conn.EndPoint.X, conn.EndPoint.Y);
                var ccn = default(ICFCRoutingConnection);
                if (implObject.RoutingPaths is ICFCConnectionPathTable3 pt)
                {
                    ccn = pt.GetConnection(conn.ConnectionId);
                    if (ccn != null)
                    {
                        pt.ClearConnectionPoints(new LList<ICFCRoutingConnection>() { ccn });
                        if (ccn is ICFCRoutingConnection2 ccn2 && ccn2.IsLocked)
                        {
                            ccn2.IsLocked = false;
                        }

                    }
                    else
                    {
                        ccn = Common.CreateCFCRoutingConnection(conn.ConnectionId, _nPageId);
                    }
                }
                else
                {
                    ccn = Common.CreateCFCRoutingConnection(conn.ConnectionId, _nPageId);
                }

                // Any stored entry is removed before the two points are added with empty flags.
                implObject.RoutingPaths.RemoveConnection(ccn);
                ccn.IsUnroutable = true;
                ccn.StartPoint = CreateCFCPoint(conn.StartPoint);

                implObject.RoutingPaths.AddPoint(ccn, conn.StartPoint, 0, false, false);
                implObject.RoutingPaths.AddPoint(ccn, conn.EndPoint, 0, false, false);
            }
            // After any change the grid is rebuilt from the table with all flags cleared first.
            if (_unroutableConnections.Count > 0)
            {
                InitFromPathTable(null, implObject.RoutingPaths, true);
            }
        }

        /// <summary>
        /// Writes a route to the table as its first point, every bend or joint along it, and its
        /// last point, taking flags from the grid. Nothing happens for a null route. For example,
        /// route (2,3),(3,3),(4,3),(4,4),(4,5) is written as (2,3),(4,3),(4,5) when the connection
        /// runs down from (4,3).
        /// </summary>
        private void FillRoutingPathTable(long connectionId, IEnumerable<Point> route, ICFCConnectionPathTable routingTable)
        {
            if (route != null)
            {
                Point point;
                Point lastHandledPoint;
                PointFlags pointFlags;

                ICFCRoutingConnection routingConn;
                // With the extended table the existing entry is reused and its points cleared, so
                // the new route replaces the old one instead of being added after it.
                if (routingTable is ICFCConnectionPathTable3 pt3)
                {
                    routingConn = pt3.GetConnection(connectionId);
                    pt3.ClearConnectionPoints(new LList<ICFCRoutingConnection>() { routingConn });
                }
                else
                {
                    routingConn = Common.CreateCFCRoutingConnection(connectionId, _nPageId);
                }
                // Covers an ID the extended table does not hold.
                if (routingConn == null)
                {
                    routingConn = Common.CreateCFCRoutingConnection(connectionId, _nPageId);
                }

                Point interrimFirstPoint = route.First();
                lastHandledPoint = interrimFirstPoint;
                routingConn.StartPoint = CreateCFCPoint(interrimFirstPoint);

                pointFlags = _points.GetPointFlags(interrimFirstPoint);
                routingTable.AddPoint(routingConn, interrimFirstPoint, pointFlags, false, false);

                foreach (Point interrimPoint in route)
                {
                    // A joint is written even where the route runs straight through.
                    bool isJoint = IsJoint(interrimPoint.X, interrimPoint.Y);

                    // The direction is measured from the point handled before. The first point is
                    // compared with itself, gives None and so is not a bend.
                    Direction newDirection = GetDirection(lastHandledPoint, interrimPoint);
                    if (IsBend(interrimPoint.X, interrimPoint.Y, newDirection, connectionId)
                        || isJoint)
                    {
                        pointFlags = _points.GetPointFlags(interrimPoint);
                        // Cells on a route were restored as obstacles at start and end, and that
                        // flag must not reach the table.
                        pointFlags &= ~PointFlags.Obstacle; // remove obstacle flag

                        ICFCPoint cfcPoint = CreateCFCPoint(interrimPoint, pointFlags);
                        // Direction flags are recomputed from the neighbours' actual links before
                        // the point is stored.
                        CheckPointFlags(cfcPoint);

                        // setting connection flag
                        if (isJoint)
                        {
                            // A joint never stays a control point.
                            cfcPoint.Flags &= ~PointFlags.ControlPoint;

                            // Every other connection through the joint that the table already
                            // holds also gets this point, marked as a joint.
                            var connectionIds = GetConnectionIds(interrimPoint.X, interrimPoint.Y);
                            var connections = connectionIds.Where(p => p != connectionId);
                            foreach (long cId in connections)
                            {
                                var cccn = Common.CreateCFCRoutingConnection(cId, _nPageId);
                                if (!(routingTable.ContainsConnection(cccn)))
                                    continue;

                                routingTable.AddPoint(cccn, interrimPoint, cfcPoint.Flags, true, true);
                            }
                        }
                        routingTable.AddPoint(routingConn, interrimPoint, cfcPoint.Flags, isJoint, isJoint);
                    }
                    lastHandledPoint = interrimPoint;
                }

                // The last point is always written, with its grid flags.
                point = route.Last();

                pointFlags = _points.GetPointFlags(point);
                routingTable.AddPoint(routingConn, point, pointFlags, false, false);
            }
        }

        /// <summary>
        /// Brings each direction flag of the point in line with whether the neighbour on that side
        /// links back. The bool |= does not short-circuit, so all four checks always run. Returns
        /// true if any flag changed.
        /// </summary>
        internal bool CheckPointFlags(ICFCPoint point)
        {
            var isChanged = false;
            isChanged |= CheckRightConnection(point);

            isChanged |= CheckLeftConnection(point);

            isChanged |= CheckTopConnection(point);

            isChanged |= CheckBottomConnection(point);

            return isChanged;
        }

        /// <summary>
        /// The right neighbour (X+1) links back when it reports connection IDs on its left side.
        /// For example, if (5,2) reports a Left link, point (4,2) gains Right; with no such link
        /// Right is removed.
        /// </summary>
        private bool CheckRightConnection(ICFCPoint point)
        {
            Point pointToCheck = new Point(point.X + 1, point.Y);
            var endPointHasRight = GetLeftConnectionIds(pointToCheck.X, pointToCheck.Y).Count();

            if ((endPointHasRight == 0) && point.Flags.HasFlag(PointFlags.Right))
            {
                point.Flags = point.Flags & ~PointFlags.Right;
                return true;
            }
            else if ((endPointHasRight > 0) && !point.Flags.HasFlag(PointFlags.Right))
            {
                point.Flags = point.Flags | PointFlags.Right;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of the right check, using the left neighbour's Right links.
        /// </summary>
        private bool CheckLeftConnection(ICFCPoint point)
        {
            Point pointToCheck = new Point(point.X - 1, point.Y);
            var endPointHasLeft = GetRightConnectionIds(pointToCheck.X, pointToCheck.Y).Count();

            if ((endPointHasLeft == 0) && point.Flags.HasFlag(PointFlags.Left))
            {
                point.Flags = point.Flags & ~PointFlags.Left;
                return true;
            }
            else if ((endPointHasLeft > 0) && !point.Flags.HasFlag(PointFlags.Left))
            {
                point.Flags = point.Flags | PointFlags.Left;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The neighbour above (Y-1) must report Down links for the point to keep Up.
        /// </summary>
        private bool CheckTopConnection(ICFCPoint point)
        {

            Point pointToCheck = new Point(point.X, point.Y - 1);
            var endPointHasTop = GetBottomConnectionIds(pointToCheck.X, pointToCheck.Y).Count();

            if ((endPointHasTop == 0) && point.Flags.HasFlag(PointFlags.Up))
            {
                point.Flags = point.Flags & ~PointFlags.Up;
                return true;
            }
            else if ((endPointHasTop > 0) && !point.Flags.HasFlag(PointFlags.Up))
            {
                point.Flags = point.Flags | PointFlags.Up;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The neighbour below (Y+1) must report Up links for the point to keep Down.
        /// </summary>
        private bool CheckBottomConnection(ICFCPoint point)
        {
            Point pointToCheck = new Point(point.X, point.Y + 1);
            var endPointHasTop = GetTopConnectionIds(pointToCheck.X, pointToCheck.Y).Count();

            if ((endPointHasTop == 0) && point.Flags.HasFlag(PointFlags.Down))
            {
                point.Flags = point.Flags & ~PointFlags.Down;
                return true;
            }
            else if ((endPointHasTop > 0) && !point.Flags.HasFlag(PointFlags.Down))
            {
                point.Flags = point.Flags | PointFlags.Down;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Names the side pt was entered from when moving from lastHandledPoint. Y grows downward,
        /// so a larger Y means FromTop; for example (4,3) to (4,5) gives FromTop. Points that are
        /// equal or not in line give None.
        /// </summary>
        internal Direction GetDirection(Point lastHandledPoint, Point pt)
        {
            Direction direction = Direction.None;

            if (lastHandledPoint.X == pt.X)
            {
                if (pt.Y > lastHandledPoint.Y)
                {
                    direction = Direction.FromTop;
                }
                else if (pt.Y < lastHandledPoint.Y)
                {
                    direction = Direction.FromBottom;
                }
            }
            else if (lastHandledPoint.Y == pt.Y)
            {
                if (pt.X > lastHandledPoint.X)
                {
                    direction = Direction.FromLeft;
                }
                else if (pt.X < lastHandledPoint.X)
                {
                    direction = Direction.FromRight;
                }
            }
            return direction;
        }

        /// <summary>
        /// Coordinates only; flags keep whatever APEnvironment.CreateCFCPoint gives them.
        /// </summary>
        private ICFCPoint CreateCFCPoint(Point point)
        {
            var cfcPoint = APEnvironment.CreateCFCPoint();
            cfcPoint.X = point.X;
            cfcPoint.Y = point.Y;

            return cfcPoint;
        }

        private ICFCPoint CreateCFCPoint(Point point, PointFlags flags)
        {
            var cfcPoint = CreateCFCPoint(point);
            cfcPoint.Flags = flags;
            return cfcPoint;
        }

        /// <summary>
        /// Straight pass-through to the grid.
        /// </summary>
        public PointFlags GetPointFlags(Point pointGrid)
        {
            return _points.GetPointFlags(pointGrid);
        }

        /// <summary>
        /// Overwrites, rather than adds to, the flags of the cell.
        /// </summary>
        public void SetPointFlags(Point pointGrid, PointFlags flags)
        {
            _points.SetPointFlags(pointGrid.X, pointGrid.Y, flags);
        }

        /// <summary>
        /// Exposes the live list, so a later RouteAllConnections changes what callers see.
        /// </summary>
        public IEnumerable<IUnroutableConnection> UnroutableConnections => _unroutableConnections;

        /// <summary>
        /// IDs of connections linking this cell to any of its four neighbours, with each ID
        /// reported once.
        /// </summary>
        public IEnumerable<long> GetConnectionIds(int x, int y)
        {
            LList<long> list = new LList<long>();
            list.AddRange(GetLeftConnectionIds(x, y));
            list.AddRange(GetRightConnectionIds(x, y));
            list.AddRange(GetTopConnectionIds(x, y));
            list.AddRange(GetBottomConnectionIds(x, y));
            return list.Distinct();
        }

        /// <summary>
        /// Links toward (x-1,y), which require the Left flag here.
        /// </summary>
        public IEnumerable<long> GetLeftConnectionIds(int x, int y)
        {
            return GetConnectionIds(x, y, -1, 0, PointFlags.Left);
        }

        public IEnumerable<long> GetTopConnectionIds(int x, int y)
        {
            return GetConnectionIds(x, y, 0, -1, PointFlags.Up);
        }

        public IEnumerable<long> GetRightConnectionIds(int x, int y)
        {
            return GetConnectionIds(x, y, 1, 0, PointFlags.Right);
        }

        public IEnumerable<long> GetBottomConnectionIds(int x, int y)
        {
            return GetConnectionIds(x, y, 0, 1, PointFlags.Down);
        }

        /// <summary>
        /// Yields nothing unless the cell carries flagToCheck. Otherwise a connection index counts
        /// only if the neighbour at the offset carries the same index, and it is turned into an ID
        /// through the original end points, the first match winning. For example, with Left set at
        /// (4,2) and index k present at both (4,2) and (3,2), the ID of k's connection is yielded.
        /// </summary>
        private IEnumerable<long> GetConnectionIds(int x, int y, int xOffset, int yOffset, PointFlags flagToCheck)
        {
            int connectionIndex;

            if ((_points.GetPointFlags(x, y) & flagToCheck) == 0)
            {
                yield break;
            }

            foreach (var origIndex in _points.GetPointConnectionIndices(x, y))
            {
                connectionIndex = origIndex;
                if (!_points.HasPointConnectionIndex(x + xOffset, y + yOffset, connectionIndex))
                    continue;

                if (_originalEndPoints != null && _originalEndPoints.Any(p => GetIndex(p.X, p.Y) == connectionIndex))
                {
                    var index = _originalEndPoints.IndexOf(_originalEndPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
                    long connId = _connectionIds[index];

                    yield return connId;
                }
            }
        }

        /// <summary>
        /// Checks current and original start points, with duplicates merged by Union, against the
        /// original end points. Indices the grid reports are added to _collisions at most once.
        /// </summary>
        public void CheckCollisions()
        {
            LList<Point> pointsToCheck = new LList<Point>(_startPoints.Union(_originalStartPoints));

            foreach (int conIndex in _points.GetCollisionConnections(pointsToCheck, _originalEndPoints))
            {
                if (!_collisions.Contains(conIndex))
                {
                    _collisions.Add(conIndex);
                }
            }
        }

        /// <summary>
        /// The FlagsOffset bit is the grid's joint marker; PerformJoint sets it and
        /// CheckJointsOnLockedConnections clears it.
        /// </summary>
        public bool IsJoint(int x, int y)
        {
            return (_points.GetPointFlags(x, y) & SparsePointArray.FlagsOffset) != 0;
        }

        /// <summary>
        /// A point is a bend for a connection if the connection leaves it at a right angle to the
        /// way it was entered. For example, entered FromLeft at (4,3) with a Down link from (4,3)
        /// for that connection gives true. Direction.None is never a bend.
        /// </summary>
        public bool IsBend(int x, int y, Direction direction, long connectionId)
        {
            IEnumerable<long> conIdsUp = GetTopConnectionIds(x, y);
            IEnumerable<long> conIdsLeft = GetLeftConnectionIds(x, y);
            IEnumerable<long> conIdsRight = GetRightConnectionIds(x, y);
            IEnumerable<long> conIdsDown = GetBottomConnectionIds(x, y);

            switch (direction)
            {
                case Direction.FromTop:
                case Direction.FromBottom:
                    {
                        if (conIdsLeft.Contains(connectionId) || conIdsRight.Contains(connectionId))
                        {
                            return true;
                        }
                    }
                    return false;
                case Direction.FromLeft:
                case Direction.FromRight:
                    {
                        if (conIdsUp.Contains(connectionId) || conIdsDown.Contains(connectionId))
                        {
                            return true;
                        }
                    }
                    return false;
                case Direction.None:
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only when the ControlPoint bit is set.
        /// </summary>
        public bool IsControlpoint(int x, int y)
        {
            return ((_points.GetPointFlags(x, y) & PointFlags.ControlPoint) == PointFlags.ControlPoint);
        }

        /// <summary>
        /// Resets all distances and the queue and seeds the start with distance 0; Acknowledge
        /// stops when it reaches that 0.
        /// </summary>
        private void StartBroadcast(Point startPoint)
        {
            _points.ClearDistances();
            _broadcast.Clear();
            _broadcast.Enqueue(startPoint);
            _points.SetDistance(startPoint, 0);
        }

        /// <summary>
        /// Breadth-first flood over the four neighbours. A neighbour is entered when its distance
        /// is still short.MaxValue, it carries no obstacle flag (unless it is an intermediate end
        /// point) and IsAllowed agrees; it then gets the current distance plus one. Returns true
        /// when all targets have been dequeued, when the distance limit is passed or when the queue
        /// runs dry, so true does not mean every target was reached. It returns false only when the
        /// last deadline passes.
        /// </summary>
        private bool PerformBroadcast(LList<Point> endPoints, short nMaxDistance, DateTime? breakAfterTotal, DateTime? breakAfter, DateTime? breakAfterTotalAdvancedMode)
        {
            LList<Point> missingEndPoints = new LList<Point>(endPoints);

            // Caps the flood at 500 steps however far apart the points are.
            if (nMaxDistance > 500)
            {
                nMaxDistance = 500;
            }

            while (_broadcast.Count > 0)
            {
                if (breakAfterTotalAdvancedMode.HasValue && breakAfterTotalAdvancedMode.HasValue)
                {
                    var now = DateTime.Now;
                    if (now > breakAfterTotalAdvancedMode)
                    {
                        //Set state to unsuccessfull and cancel the the non routed connections
                        return false;
                    }
                }


                Point currentPoint = _broadcast.Dequeue();
                short distance = _points.GetDistance(currentPoint);

                // A target counts when it is dequeued, so every cell nearer to the start has
                // already been expanded by then.
                if (missingEndPoints.Remove(currentPoint) && missingEndPoints.Count == 0)
                {
                    return true;
                }

                // Passing the limit ends the flood without failure; targets not reached then fail
                // in the walk-back.
                if (distance > nMaxDistance)
                {
                    return true;
                }

                short connectionDistance;
                // north
                if ((currentPoint.Y - 1 >= 0) && _points.GetDistance(currentPoint.X, currentPoint.Y - 1) == short.MaxValue)
                {
                    // The north step also requires Y-1 to be at least 0. An obstacle cell is
                    // entered only when it is an intermediate end point.
                    if ((_points.GetPointFlags(currentPoint.X, currentPoint.Y - 1) & (PointFlags.TempObstacle | PointFlags.Obstacle)) == 0 || IsIntermediateEndPoint(currentPoint.X, currentPoint.Y - 1))
                    {
                        var nextPoint = new Point(currentPoint.X, currentPoint.Y - 1);
                        // Up|Down is passed for vertical steps, so a cell that already carries a
                        // full vertical run is subject to IsAllowed's check.
                        if (IsAllowed(endPoints, nextPoint, PointFlags.Up | PointFlags.Down))
                        {
                            _broadcast.Enqueue(nextPoint);
                            connectionDistance = (short)(distance + 1);
                            _points.SetDistance(nextPoint, connectionDistance);
                        }
                    }
                }

                // south
                if ((currentPoint.Y + 1 >= 0) && _points.GetDistance(currentPoint.X, currentPoint.Y + 1) == short.MaxValue)
                {
                    if ((_points.GetPointFlags(currentPoint.X, currentPoint.Y + 1) & (PointFlags.TempObstacle | PointFlags.Obstacle)) == 0 || IsIntermediateEndPoint(currentPoint.X, currentPoint.Y + 1))
                    {
                        var nextPoint = new Point(currentPoint.X, currentPoint.Y + 1);
                        // Same vertical run check as the north step.
                        if (IsAllowed(endPoints, nextPoint, PointFlags.Up | PointFlags.Down))
                        {
                            _broadcast.Enqueue(nextPoint);
                            connectionDistance = (short)(distance + 1);
                            _points.SetDistance(nextPoint, connectionDistance);
                        }
                    }

                }

                // west
                if ((currentPoint.X - 1 >= 0) && _points.GetDistance(currentPoint.X - 1, currentPoint.Y) == short.MaxValue)
                {
                    if ((_points.GetPointFlags(currentPoint.X - 1, currentPoint.Y) & (PointFlags.TempObstacle | PointFlags.Obstacle)) == 0 || IsIntermediateEndPoint(currentPoint.X - 1, currentPoint.Y))
                    {
                        var nextPoint = new Point(currentPoint.X - 1, currentPoint.Y);
                        // Left|Right is passed for horizontal steps, so an existing horizontal run
                        // is checked the same way.
                        if (IsAllowed(endPoints, nextPoint, PointFlags.Right | PointFlags.Left))
                        {
                            _broadcast.Enqueue(nextPoint);
                            connectionDistance = (short)(distance + 1);
                            _points.SetDistance(nextPoint, connectionDistance);
                        }
                    }
                }

                // east
                if ((currentPoint.X + 1 >= 0) && _points.GetDistance(currentPoint.X + 1, currentPoint.Y) == short.MaxValue)
                {
                    if ((_points.GetPointFlags(currentPoint.X + 1, currentPoint.Y) & (PointFlags.TempObstacle | PointFlags.Obstacle)) == 0 || IsIntermediateEndPoint(currentPoint.X + 1, currentPoint.Y))
                    {
                        var nextPoint = new Point(currentPoint.X + 1, currentPoint.Y);
                        if (IsAllowed(endPoints, nextPoint, PointFlags.Right | PointFlags.Left))
                        {
                            _broadcast.Enqueue(nextPoint);
                            connectionDistance = (short)(distance + 1);
                            _points.SetDistance(nextPoint, connectionDistance);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// HasFlag requires every bit in flags, so only a cell already holding a full straight run
        /// in the step's direction is tested further. Its connection indices are turned into points
        /// with GetPoint and checked against the targets with MethodExtensions.SequenceContain;
        /// entry is allowed only if that check holds. Any other cell is allowed.
        /// </summary>
        private bool IsAllowed(IList<Point> endPoints, Point point, PointFlags flags)
        {
            if (_points.GetPointFlags(point).HasFlag(flags))
            {
                // It is allowed to use joins on the process of routing
                IList<Point> indexPoints = _points.GetPointConnectionIndices(point).Select(p => _points.GetPoint(p)).ToList();

                if (MethodExtensions.SequenceContain(endPoints, indexPoints))
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks from an end back to the start along distances that fall by exactly one per step.
        /// Each visited cell gets ConnectionPoint, and each step gets direction flags under the
        /// end's connection index. Horizontal walks keep going left until the midpoint column and
        /// then prefer turning; vertical walks keep their direction, then try left, then right.
        /// Returns true on reaching distance 0 or after a successful join, and false when no
        /// neighbour qualifies or a guard refuses.
        /// </summary>
        private bool Acknowledge(EndPoint endPoint, int nMidPointX, Point startPoint)
        {
            Point currentPoint = endPoint.Point;
            // The walk starts as if the end was entered from the right, so its first choice is to
            // move left.
            Direction dir = Direction.FromRight;
            bool acknowledged = false;
            bool firstRun = true;

            int nRequiredDistance;
            // The first connection whose current end point is this cell supplies the ID that
            // CanAcknowlegdeTo checks against.
            int endIndex = _endPoints.IndexOf(endPoint.Point);
            long conId = _connectionIds[endIndex];

            // Prevent that intermediate endpoints are used as actual endpoints...
            if (_endPoints[endIndex] == _originalEndPoints[endIndex])
            {
                // For an unchanged end, any other connection index already on the end cell means
                // it is taken, and the walk is refused.
                if (_points.GetPointConnectionIndices(endPoint.Point).Any(p => p != endPoint.Index))
                {
                    return false;
                }
            }

            //check if endpoint stemms already from a long line 
            var pn = _points.GetPointConnectionIndices(startPoint)
                .Where(p => p != GetIndex(endPoint.Point.X, endPoint.Point.Y));

            // For a primary end, every other index already on the start must belong to a
            // connection with this same start; otherwise the walk is refused.
            if (pn.Count() > 0 && endPoint.Primary)
            {
                foreach (var ind in pn)
                {
                    var pointInformation = _points.GetPoint(ind);
                    int startListIndex = _originalEndPoints.IndexOf(pointInformation);
                    var nPoint = _startPoints[startListIndex];
                    if (nPoint != startPoint)
                    {
                        return false;
                    }
                }
            }

            // Each pass handles currentPoint, whose flood distance is the one the next step must
            // undercut by one.
            while ((nRequiredDistance = _points.GetDistance(currentPoint)) >= 0)
            {
                // The cell counts as already used when an earlier walk marked it or it is a joint;
                // a join is then tried there.
                bool swap = ((_points.GetPointFlags(currentPoint) & PointFlags.ConnectionPoint) != 0);
                swap |= ((_points.GetPointFlags(currentPoint) & SparsePointArray.FlagsOffset) != 0);
                // Marks the cell as used so later walks can join here.
                _points.AddPointFlags(currentPoint, PointFlags.ConnectionPoint, -1);
                switch (dir)
                {
                    case Direction.FromRight:
                        if (!firstRun)
                        {
                            // The link back toward the cell just left is written on every cell
                            // except the end itself.
                            _points.AddPointFlags(currentPoint, PointFlags.Right, endPoint.Index);
                        }

                        // A successful join ends this walk, since the route continues along the
                        // existing branch to the start.
                        if (swap && PerformJoint(currentPoint, endPoint.Index, startPoint))
                            return true;

                        if (nRequiredDistance == 0)
                        {
                            return true;
                        }

                        // At the midpoint column vertical moves become preferred, and the midpoint
                        // moves halfway again toward the start. For example, start X 4 and
                        // midpoint 12: at X 12 the walk tries up first, and the next midpoint is
                        // (4+12)/2 = 8.
                        if (currentPoint.X == nMidPointX)
                        {
                            acknowledged = true;
                            nMidPointX = (startPoint.X + nMidPointX) / 2;
                        }

                        if (acknowledged)
                        {
                            // Passing the current distance minus one accepts only the neighbour
                            // that lies on a shortest path. Vertical candidates pass false for
                            // bHorizontal.
                            if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y - 1, (short)(nRequiredDistance - 1), false, conId))
                            {
                                _points.AddPointFlags(currentPoint, PointFlags.Up, endPoint.Index);
                                currentPoint = new Point(currentPoint.X, currentPoint.Y - 1);
                                dir = Direction.FromBottom;
                                acknowledged = false;
                            }
                            else if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y + 1, (short)(nRequiredDistance - 1), false, conId))
                            {
                                _points.AddPointFlags(currentPoint, PointFlags.Down, endPoint.Index);
                                currentPoint = new Point(currentPoint.X, currentPoint.Y + 1);
                                dir = Direction.FromTop;
                                acknowledged = false;
                            }
                            else if (CanAcknowlegdeTo(currentPoint.X - 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                            {
                                _points.AddPointFlags(currentPoint, PointFlags.Left, endPoint.Index);
                                currentPoint = new Point(currentPoint.X - 1, currentPoint.Y);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Before the midpoint, continuing left comes first and turning is the
                            // fallback.
                            if (CanAcknowlegdeTo(currentPoint.X - 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                            {
                                _points.AddPointFlags(currentPoint, PointFlags.Left, endPoint.Index);
                                currentPoint = new Point(currentPoint.X - 1, currentPoint.Y);
                            }
                            else if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y - 1, (short)(nRequiredDistance - 1), false, conId))
                            {
                                _points.AddPointFlags(currentPoint, PointFlags.Up, endPoint.Index);
                                currentPoint = new Point(currentPoint.X, currentPoint.Y - 1);
                                dir = Direction.FromBottom;
                            }
                            else if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y + 1, (short)(nRequiredDistance - 1), false, conId))
                            {
                                _points.AddPointFlags(currentPoint, PointFlags.Down, endPoint.Index);
                                currentPoint = new Point(currentPoint.X, currentPoint.Y + 1);
                                dir = Direction.FromTop;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        break;
                    // Entered from the left, the walk prefers continuing right, then up, then
                    // down.
                    case Direction.FromLeft:
                        if (!firstRun)
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Left, endPoint.Index);
                        }

                        if (swap && PerformJoint(currentPoint, endPoint.Index, startPoint))
                            return true;

                        if (nRequiredDistance == 0)
                        {
                            return true;
                        }

                        if (CanAcknowlegdeTo(currentPoint.X + 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Right, endPoint.Index);
                            currentPoint = new Point(currentPoint.X + 1, currentPoint.Y);
                        }
                        else if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y - 1, (short)(nRequiredDistance - 1), false, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Up, endPoint.Index);
                            currentPoint = new Point(currentPoint.X, currentPoint.Y - 1);
                            dir = Direction.FromBottom;
                        }
                        else if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y + 1, (short)(nRequiredDistance - 1), false, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Down, endPoint.Index);
                            currentPoint = new Point(currentPoint.X, currentPoint.Y + 1);
                            dir = Direction.FromTop;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // Entered from above, the walk prefers continuing down, then left, then right.
                    case Direction.FromTop:
                        if (!firstRun)
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Up, endPoint.Index);
                        }

                        if (swap && PerformJoint(currentPoint, endPoint.Index, startPoint))
                            return true;

                        if (nRequiredDistance == 0)
                        {
                            return true;
                        }

                        if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y + 1, (short)(nRequiredDistance - 1), false, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Down, endPoint.Index);
                            currentPoint = new Point(currentPoint.X, currentPoint.Y + 1);
                        }
                        else if (CanAcknowlegdeTo(currentPoint.X - 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Left, endPoint.Index);
                            currentPoint = new Point(currentPoint.X - 1, currentPoint.Y);
                            dir = Direction.FromRight;
                        }
                        else if (CanAcknowlegdeTo(currentPoint.X + 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Right, endPoint.Index);
                            currentPoint = new Point(currentPoint.X + 1, currentPoint.Y);
                            dir = Direction.FromLeft;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // Entered from below, the walk prefers continuing up, then left, then right.
                    case Direction.FromBottom:
                        if (!firstRun)
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Down, endPoint.Index);
                        }

                        if (swap && PerformJoint(currentPoint, endPoint.Index, startPoint))
                            return true;

                        if (nRequiredDistance == 0)
                        {
                            return true;
                        }

                        if (CanAcknowlegdeTo(currentPoint.X, currentPoint.Y - 1, (short)(nRequiredDistance - 1), false, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Up, endPoint.Index);
                            currentPoint = new Point(currentPoint.X, currentPoint.Y - 1);
                        }
                        else if (CanAcknowlegdeTo(currentPoint.X - 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Left, endPoint.Index);
                            currentPoint = new Point(currentPoint.X - 1, currentPoint.Y);
                            dir = Direction.FromRight;
                        }
                        else if (CanAcknowlegdeTo(currentPoint.X + 1, currentPoint.Y, (short)(nRequiredDistance - 1), true, conId))
                        {
                            _points.AddPointFlags(currentPoint, PointFlags.Right, endPoint.Index);
                            currentPoint = new Point(currentPoint.X + 1, currentPoint.Y);
                            dir = Direction.FromLeft;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case Direction.None:
                    default:
                        return false;
                }

                // From here on each cell also receives its incoming link.
                firstRun = false;
            }
            return true;
        }

        /// <summary>
        /// Accepts a neighbour for the next step of a walk-back. It must lie inside the grid, carry
        /// exactly the required distance and hold no obstacle flag. Any registered start point is
        /// then accepted outright. Otherwise the step may not run along an existing run in the same
        /// orientation unless that cell is marked used or is a joint, and the cell must not already
        /// carry this connection. For example, a cell with another connection's Left|Right run can
        /// be crossed vertically but not entered horizontally.
        /// </summary>
        private bool CanAcknowlegdeTo(int nNeighborPointX, int nNeighborPointY, short nRequiredDistance, bool bHorizontal, long nConnectionId)
        {
            if (nNeighborPointX < 0
                || nNeighborPointY < 0
                || nNeighborPointX >= _points.Width
                || nNeighborPointY >= _points.Height)
            {
                return false;
            }

            short nConnectionDistance = _points.GetDistance(nNeighborPointX, nNeighborPointY);
            if (nConnectionDistance != nRequiredDistance)
            {
                return false;
            }

            PointFlags flags = _points.GetPointFlags(nNeighborPointX, nNeighborPointY);
            if ((flags & PointFlags.TempObstacle) != 0 || (flags & PointFlags.Obstacle) != 0)
            {
                return false;
            }

            // This matches the start point of any registered connection, not only the current
            // group's.
            if (_startPoints.Contains(new Point(nNeighborPointX, nNeighborPointY)))
            {
                return true;
            }

            if (bHorizontal && (((flags & PointFlags.Left) != 0 || (flags & PointFlags.Right) != 0) && (flags & PointFlags.ConnectionPoint) == 0 && !flags.HasFlag(SparsePointArray.FlagsOffset)))
            {
                return false;
            }

            if (!bHorizontal && (((flags & PointFlags.Up) != 0 || (flags & PointFlags.Down) != 0) && (flags & PointFlags.ConnectionPoint) == 0 && (flags & SparsePointArray.FlagsOffset) == 0))
            {
                return false;
            }

            var connectionIds = GetConnectionIds(nNeighborPointX, nNeighborPointY);
            if (connectionIds != null && connectionIds.Contains(nConnectionId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Joins the current walk to a branch already at point. It takes the first index there that
        /// is not its own, or its own index when that index belongs to a duplicated end. The cell
        /// is marked a joint under the walk's index and loses ControlPoint. The branch is then
        /// traced back to the start, and every cell on it also receives the walk's index, so both
        /// connections share that path. Returns false when no such index exists or the trace fails.
        /// </summary>
        private bool PerformJoint(Point point, int connectionIndex, Point startPoint)
        {
            int index = 0;
            bool found = false;

            foreach (int inter in _points.GetPointConnectionIndices(point))
            {
                if (inter != connectionIndex
                    ||
                    _duplicates.Any(p => GetIndex(p.Point.X, p.Point.Y) == inter) && inter == connectionIndex)
                {
                    index = inter;
                    found = true;
                    break;
                }
            }

            // Without a usable branch the caller keeps walking normally.
            if (!found)
                return false;


            _points.AddPointFlags(point, SparsePointArray.FlagsOffset, connectionIndex);
            _points.ClearPointFlags(point, PointFlags.ControlPoint);

            // Non-complete mode lets the trace leave the joint in any of the four directions.
            var route = WalkConnection(index, point, startPoint, false);
            if (route != null)
            {
                foreach (Point p in route)
                {
                    _points.AddPointFlags(p, _points.GetPointFlags(p), connectionIndex);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries up to four arms from firstPoint: rightPoint (X-1), leftPoint (X+1), then up and
        /// down. Each arm follows cells carrying the connection index until matchPoint. With
        /// bCompleteRoute only the X+1 arm is tried. An arm is skipped when its first cell has no
        /// flags or a temporary obstacle. The result excludes firstPoint, starts at the chosen
        /// neighbour and ends at matchPoint; it is null when no arm arrives.
        /// </summary>
        internal IEnumerable<Point> WalkConnection(int connectionIndex, Point firstPoint, Point matchPoint, bool bCompleteRoute)
        {  
            LList<Point> route;

            var rightPoint = new Point(firstPoint.X - 1, firstPoint.Y);
            LList<Point> pointsFirstArm = null;
            if (!bCompleteRoute && !_points.GetPointFlags(rightPoint).HasFlag(PointFlags.TempObstacle) &&
                _points.GetPointFlags(rightPoint) != PointFlags.None)
            {
                pointsFirstArm = WalkConnection(connectionIndex, rightPoint, matchPoint, Direction.FromRight);
                if(pointsFirstArm != null)
                    pointsFirstArm.Insert(0, new Point(firstPoint.X - 1, firstPoint.Y));
            }

            LList<Point> pointsSecondArm = null;
            var leftPoint = new Point(firstPoint.X + 1, firstPoint.Y);
            if (!_points.GetPointFlags(leftPoint).HasFlag(PointFlags.TempObstacle) &&
                _points.GetPointFlags(leftPoint) != PointFlags.None)
            {
                pointsSecondArm = WalkConnection(connectionIndex, leftPoint, matchPoint, Direction.FromLeft);
                if(pointsSecondArm != null)
                    pointsSecondArm.Insert(0, new Point(firstPoint.X + 1, firstPoint.Y));
            }

            LList<Point> pointsThirdArm = null;
            var topPoint = new Point(firstPoint.X, firstPoint.Y - 1);
            if (!bCompleteRoute && !_points.GetPointFlags(topPoint).HasFlag(PointFlags.TempObstacle) &&
                _points.GetPointFlags(topPoint) != PointFlags.None)
            {
                pointsThirdArm = WalkConnection(connectionIndex, topPoint, matchPoint, Direction.FromBottom);
                if (pointsThirdArm != null)
                    pointsThirdArm.Insert(0, new Point(firstPoint.X, firstPoint.Y - 1));
            }

            LList<Point> pointsFourthArm = null;
            var bottomPoint = new Point(firstPoint.X, firstPoint.Y + 1);
            if (!bCompleteRoute && !_points.GetPointFlags(bottomPoint).HasFlag(PointFlags.TempObstacle) &&
                _points.GetPointFlags(bottomPoint) != PointFlags.None)
            {
                pointsFourthArm = WalkConnection(connectionIndex, bottomPoint, matchPoint, Direction.FromTop);
                if(pointsFourthArm != null)
                    pointsFourthArm.Insert(0, new Point(firstPoint.X, firstPoint.Y + 1));
            }

            // The shortest arm wins. Because the comparisons are strict, a tie keeps the arm tried
            // earlier.
            route = pointsFirstArm;
            if (route == null || (route != null && pointsSecondArm != null && pointsSecondArm.Count < route.Count))
            {
                route = pointsSecondArm;
            }
            if (route == null || (route != null && pointsThirdArm != null && pointsThirdArm.Count < route.Count))
            {
                route = pointsThirdArm;
            }
            if (route == null || (route != null && pointsFourthArm != null && pointsFourthArm.Count < route.Count))
            {
                route = pointsFourthArm;
            }

            return route;

        }

        /// <summary>
        /// Follows one connection from firstPoint, trying left, up, right and down in that order at
        /// each cell. The side it came from is skipped. A step needs the neighbour to carry the
        /// index, to be absent from the route so far, and the current cell to have the flag
        /// pointing that way. For example, from (5,3) with Left links toward (2,3) it returns
        /// (4,3),(3,3),(2,3). A dead end returns null, and an arm already at matchPoint returns an
        /// empty list.
        /// </summary>
        private LList<Point> WalkConnection(int connectionIndex, Point firstPoint, Point matchPoint, Direction direction)
        {
            Point currentPoint = firstPoint;
            LList<Point> route = new LList<Point>();

            if (firstPoint == matchPoint)
            {
                return route;
            }

            while (true)
            {
                Point newPoint;
                if (direction != Direction.FromLeft)
                {
                    newPoint = new Point(currentPoint.X - 1, currentPoint.Y);
                    if (_points.HasPointConnectionIndex(newPoint, connectionIndex) && !route.Contains(newPoint) && _points.GetPointFlags(currentPoint).HasFlag(PointFlags.Left))
                    {
                        currentPoint = newPoint;
                        direction = Direction.FromRight;
                        route.Add(currentPoint);
                        if (currentPoint == matchPoint)
                        {
                            break;
                        }

                        continue;
                    }
                }

                if (direction != Direction.FromTop)
                {
                    newPoint = new Point(currentPoint.X, currentPoint.Y - 1);
                    if (_points.HasPointConnectionIndex(newPoint, connectionIndex) && !route.Contains(newPoint) && _points.GetPointFlags(currentPoint).HasFlag(PointFlags.Up))
                    {
                        currentPoint = newPoint;
                        direction = Direction.FromBottom;
                        route.Add(currentPoint);
                        if (currentPoint == matchPoint)
                        {
                            break;
                        }

                        continue;
                    }
                }

                if (direction != Direction.FromRight)
                {
                    newPoint = new Point(currentPoint.X + 1, currentPoint.Y);
                    if (_points.HasPointConnectionIndex(newPoint, connectionIndex) && !route.Contains(newPoint) && _points.GetPointFlags(currentPoint).HasFlag(PointFlags.Right))
                    {
                        currentPoint = newPoint;
                        direction = Direction.FromLeft;
                        route.Add(currentPoint);
                        if (currentPoint == matchPoint)
                        {
                            break;
                        }

                        continue;
                    }
                }

                if (direction != Direction.FromBottom)
                {
                    newPoint = new Point(currentPoint.X, currentPoint.Y + 1);
                    if (_points.HasPointConnectionIndex(newPoint, connectionIndex) && !route.Contains(newPoint) && _points.GetPointFlags(currentPoint).HasFlag(PointFlags.Down))
                    {
                        currentPoint = newPoint;
                        direction = Direction.FromTop;
                        route.Add(currentPoint);
                        if (currentPoint == matchPoint)
                        {
                            break;
                        }

                        continue;
                    }
                }

                return null;
            }

            return route;
        }

        /// <summary>
        /// Straight pass-through to the grid.
        /// </summary>
        public Rectangle GetBoundingRectangle()
        {
            return _points.GetBoundingRectangle();
        }

        /// <summary>
        /// Checks current points only, not the original ones.
        /// </summary>
        internal bool IsStartOrEndpoint(Point pointToCheck)
        {
            if (_startPoints.Contains(pointToCheck)) return true;
            if (_endPoints.Contains(pointToCheck)) return true;

            return false;
        }

        /// <summary>
        /// One flood target of a group: the cell to reach, the connection index to stamp and the
        /// connection's original end. Equality and hashing look only at Point, which is what lets
        /// the duplicate query group connections that end on the same cell.
        /// </summary>
        private class EndPoint
        {
            internal readonly Point Point;
            internal readonly int Index;
            internal readonly Point OriginalEndPoint;

            internal EndPoint(Point point, int index, Point originalEndPoint)
            {
                Point = point;
                Index = index;
                OriginalEndPoint = originalEndPoint;
            }

            /// <summary>
            /// True when the connection's current end differs from its original one; such ends are
            /// walked back first.
            /// </summary>
            internal bool Primary => Point != OriginalEndPoint;

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is EndPoint))
                {
                    return false;
                }

                if ((obj as EndPoint).Point.X == Point.X)
                {
                    return (obj as EndPoint).Point.Y == Point.Y;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Cells with the same X+Y share a hash, for example (3,5) and (5,3) both give 8;
            /// Equals still tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                return (Point.X + Point.Y).GetHashCode();
            }


        }

        /// <summary>
        /// Static, so one flag is shared by every instance in the process. RouteAllConnections
        /// clears it on its first run.
        /// </summary>
        private static bool _init = true;
    }
}
