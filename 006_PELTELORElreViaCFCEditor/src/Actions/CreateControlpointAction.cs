/*
 * Adds a control point at one grid position to several connections as an undoable step. Redo
 * clones the routing table, looks up each connection by id and adds the point to it. Undo installs
 * the clone as the routing table again.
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
	/// Adds a control point on connection lines at a grid position. Undo puts the routing table back as it was.
	/// </summary>
	class CreateControlpointAction : AbstractAction
	{
		ICFCRoutingImplementationObject _impl;
		ICFCConnectionPathTable _oldTable;
		IEnumerable<long> _lineIndices;
		Point _gridPos;

		public CreateControlpointAction(IHost host, ICFCRoutingImplementationObject impl, IEnumerable<long> lineIndices, Point gridPos)
			: base(host)
		{
			_impl = impl;
			_lineIndices = lineIndices;
			_gridPos = gridPos;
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
			// The snapshot is taken before the type check. Undo therefore restores a table even
			// when the table is not an ICFCConnectionPathTable3 and nothing was added.
			_oldTable = _impl.RoutingPaths.Clone() as ICFCConnectionPathTable;
			ICFCConnectionPathTable3 table = _impl.RoutingPaths as ICFCConnectionPathTable3;
			if (table == null)
				return new long[0];
			foreach (long id in _lineIndices)
			{
				ICFCRoutingConnection connection = table.GetConnection(id);
				// Ids with no connection in the table are skipped without notice.
				if (connection != null)
					_impl.RoutingPaths.AddPoint(connection, _gridPos, PointFlags.ControlPoint, false, false);
			}
			return new long[0];
		}
	}
}
