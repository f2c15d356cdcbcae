/*
 * Builds a routing table while CFC items are visited. Pins, texts and elements add their cell
 * bounds, converted to grid units, as obstacles. Connections with an end point inside the optional
 * pixel filter rectangle add their grid end points. Locked connections with a stored path are
 * entered so that path is kept where the pins still match it. Read RoutingTable and Connections
 * after the visit.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class ConnectionRoutingVisitor : AbstractCFCItemVisitor
	{
		public ConnectionRoutingVisitor(GfxEdAdapter adapter, Rectangle? filterRect)
		{
			if (adapter is null)
			{
				throw new ArgumentNullException("adapter");
			}

			_adapter = adapter;
			_filterRect = filterRect;
		}

		public RoutingTable RoutingTable
		{
			get
			{
				return _routingTable;
			}
		}

		public ICFCConnection[] Connections
		{
			get
			{
				return _connections.ToArray();
			}
		}

		private RoutingTable _routingTable = new RoutingTable();
		private GfxEdAdapter _adapter;
		private Rectangle? _filterRect;
		private LList<ICFCConnection> _connections = new LList<ICFCConnection>();

		protected override void DoAction(ICFCConnection item)
		{
			AddConnection(item);
		}

		protected override void DoAction(ICFCPin item)
		{
			AddObstacle(item.Id);
		}

		protected override void DoAction(ICFCText item)
		{
			AddObstacle(item.Id);
		}

		protected override bool DoAction(ICFCElement item)
		{
			AddObstacle(item.Id);
			return true;
		}



		private void AddObstacle(long nItemId)
		{
			// Items without a cell add no obstacle.
			var cell = _adapter.GetCellForItem(nItemId);
			if (!(cell is null))
			{
				var absRectInPixels = cell.AbsoluteBounds;
				var rectInGrid = _adapter.PixelToGrid(absRectInPixels);
				_routingTable.AddObstacle(rectInGrid);
			}
		}

		private void AddConnection(ICFCConnection connection)
		{
			var cellSource = _adapter.GetCellForItem(connection.SourcePinId);
			var cellDest = _adapter.GetCellForItem(connection.DestinationPinId);
			var connTable = _adapter.Host.RoutingImplementationObject.RoutingPaths as ICFCConnectionPathTable3;
			ICFCRoutingConnection2 routingConn = null;
			ICFCPoint[] pathPoints = null;
			if (connTable != null)
			{
				routingConn = connTable.GetConnection(connection.Id) as ICFCRoutingConnection2;
				if (routingConn != null)
				{
					pathPoints = connTable.GetPoints(routingConn);
				}
			}

			// A connection whose pins lack a cell is neither routed nor listed in Connections.
			if (!(cellSource is null) && !(cellDest is null))
			{
				var ptSourcePinInPixels = cellSource.AbsoluteLocation;
				var ptDestPinInPixels = cellDest.AbsoluteLocation;
				// Without a filter both tests pass; with one, a connection is kept if either end
				// point lies in the rectangle.
				if (ApplyFilter(ptSourcePinInPixels) || ApplyFilter(ptDestPinInPixels))
				{
					var ptSourcePinInGrid = _adapter.PixelToGrid(ptSourcePinInPixels);
					var ptDestPinInGrid = _adapter.PixelToGrid(ptDestPinInPixels);
					// Only a locked connection with a stored path of two or more points gets
					// special handling; anything else is added with both pins as its own end
					// points.
					if (routingConn != null && routingConn.IsLocked && pathPoints != null && pathPoints.Count() > 1)
					{
						Point firstPathPoint = pathPoints.First().ToPoint();
						Point lastPathPoint = pathPoints.Last().ToPoint();
						int pointCount = pathPoints.Count();

						// Both ends moved: the path points are shifted by the source pin's
						// displacement and the connection id is marked as offset. For example,
						// path start (4,6) and source pin (7,6) give an offset of (3,0).
						if (firstPathPoint != ptSourcePinInGrid && lastPathPoint != ptDestPinInGrid)
						{
							Point offset = Point.Empty;
							offset.X = ptSourcePinInGrid.X - firstPathPoint.X;
							offset.Y = ptSourcePinInGrid.Y - firstPathPoint.Y;
							OffsetPoints(pathPoints, offset);
							routingConn.StartPoint = pathPoints.First();
							_routingTable.AddOffsetConnection(routingConn.ConnectionId);
							_routingTable.AddConnection(ptSourcePinInGrid, ptSourcePinInGrid, ptDestPinInGrid, ptDestPinInGrid, connection.Id);
						}
						else if (firstPathPoint != ptSourcePinInGrid)
						{
							Point nextPoint = pathPoints[1].ToPoint();
							_routingTable.AddConnection(ptSourcePinInGrid, ptSourcePinInGrid, nextPoint, ptDestPinInGrid, connection.Id);
						}
						else if (lastPathPoint != ptDestPinInGrid)
						{
							Point previousPoint = pathPoints[pointCount - 2].ToPoint();
							_routingTable.AddConnection(previousPoint, ptSourcePinInGrid, ptDestPinInGrid, ptDestPinInGrid, connection.Id);
						}
						else
						{
							_routingTable.AddConnection(ptSourcePinInGrid, ptSourcePinInGrid, ptDestPinInGrid, ptDestPinInGrid, connection.Id);
						}
					}
					else
					{
						_routingTable.AddConnection(ptSourcePinInGrid, ptSourcePinInGrid, ptDestPinInGrid, ptDestPinInGrid, connection.Id);
					}
					_connections.Add(connection);
				}
			}
		}

		private void OffsetPoints(ICFCPoint[] points, Point offset)
		{
			for (int i = 0; i < points.Length; i++)
			{
				points[i].X += offset.X;
				points[i].Y += offset.Y;
			}
		}

		private bool ApplyFilter(Rectangle rectangleInPixels)
		{
			if (_filterRect.HasValue)
			{
				return _filterRect.Value.IntersectsWith(rectangleInPixels);
			}
			return true;
		}

		/// <summary>
		/// Rectangle.Contains excludes the right and bottom edges, so a pin exactly on those edges
		/// is filtered out.
		/// </summary>
		private bool ApplyFilter(Point pointInPixels)
		{
			if (_filterRect.HasValue)
			{
				return _filterRect.Value.Contains(pointInPixels);
			}
			return true;
		}
	}
}
