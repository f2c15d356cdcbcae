/*
 * Removes the control point at a grid position from several connections as an undoable step. Redo
 * clones the routing table and collects the connections found by id. It takes the first point at
 * the grid position on any of them and removes that point from all collected connections. Undo
 * installs the cloned table again.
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
	/// Removes the control point at a grid position from connections. Undo puts the routing table back as it was.
	/// </summary>
	class RemoveControlpointAction : AbstractAction
	{
		ICFCRoutingImplementationObject _impl;
		ICFCConnectionPathTable _oldTable;
		IEnumerable<long> _connectionIds;
		Point _gridPos;

		public RemoveControlpointAction(IHost host, ICFCRoutingImplementationObject impl, IRoutingTable routingTable, IEnumerable<long> connectionIds, Point gridPos)
			: base(host)
		{
			_impl = impl;
			_connectionIds = connectionIds;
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
			// Saved before the type check, so Undo has a table to install even if nothing was
			// removed.
			_oldTable = _impl.RoutingPaths.Clone() as ICFCConnectionPathTable;
			ICFCConnectionPathTable3 table = _impl.RoutingPaths as ICFCConnectionPathTable3;
			if (table == null)
				return new long[0];
			LList<ICFCRoutingConnection> connections = new LList<ICFCRoutingConnection>();
			ICFCPoint point = null;
			foreach (long id in _connectionIds)
			{
				ICFCRoutingConnection connection = table.GetConnection(id);
				if (connection == null)
					continue;
				connections.Add(connection);
				// The ?? keeps the first match, so later connections are searched only while no
				// point has been found.
				point = point ?? table.GetPoints(connection as ICFCRoutingConnection2).FirstOrDefault(p => p.ToPoint() == _gridPos);
			}
			// When no collected connection has a point at the grid position, nothing is removed.
			if (point != null)
				_impl.RoutingPaths.RemovePoint(connections, point);
			return new long[0];
		}
	}
}
