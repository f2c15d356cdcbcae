/*
 * Moves a line segment shared by connections to a grid point as an undoable step. The constructor
 * works out where the segment will lie and exposes this through NewStartpoint and NewEndpoint.
 * Redo clones the routing table, then adds a control point at the grid point to each connection
 * through the segment. Undo installs the cloned table again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Moves a line segment of connections to a grid position. Undo puts the routing table back as it was.
	/// </summary>
	class MoveConnectionLineAction : AbstractAction
	{
		ICFCRoutingImplementationObject _impl;
		ICFCConnectionPathTable _oldTable;
		ICFCLineSegment _lineSegment;

		/// <summary>
		/// Where the moved segment starts and ends (the segment shifted to the grid point).
		/// </summary>
		public Point NewStartpoint { get; private set; }

		public Point NewEndpoint { get; private set; }
		Point _gridPoint;

		public MoveConnectionLineAction(IHost host, ICFCLineSegment lineSegment, ICFCRoutingImplementationObject impl, Point gridPoint, IRoutingTable routingTable, ICFCViewModel viewModel)
			: base(host)
		{
			_impl = impl;
			_lineSegment = lineSegment;
			_gridPoint = gridPoint;
			Point start = new Point(lineSegment.StartPoint.X, lineSegment.StartPoint.Y);
			Point end = new Point(lineSegment.EndPoint.X, lineSegment.EndPoint.Y);
			// A horizontal segment keeps its X values and takes the grid point's Y. Any other
			// orientation keeps Y and takes the grid point's X. Example: a horizontal segment from
			// (2,5) to (8,5) with grid point (4,7) becomes (2,7) to (8,7).
			bool bHorizontal = lineSegment.Orientation == Orientation.Horizontal;
			NewStartpoint = bHorizontal ? new Point(start.X, gridPoint.Y) : new Point(gridPoint.X, start.Y);
			NewEndpoint = bHorizontal ? new Point(end.X, gridPoint.Y) : new Point(gridPoint.X, end.Y);
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			if (_oldTable != null)
				_impl.RoutingPaths = _oldTable;
			return new long[0];
		}

		public override object Redo()
		{
			_oldTable = _impl.RoutingPaths.Clone() as ICFCConnectionPathTable;
			// The snapshot is stored even when the segment has no connections, so Undo still
			// installs it.
			if (_lineSegment.ExistingConnections == null)
				return new long[0];
			foreach (ICFCRoutingConnection connection in _lineSegment.ExistingConnections)
				_impl.RoutingPaths.AddPoint(connection, _gridPoint, PointFlags.ControlPoint, false, false);
			return new long[0];
		}
	}
}
