/*
 * Unlocks a list of routing connections and can undo this by swapping back a copy of the routing
 * path table. Redo clones RoutingPaths before it clears IsLocked on each connection, so Undo has
 * nothing to restore until Redo has run.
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
	/// Unlocks connections, so the routing may move them again. Undo puts the routing table back as it was.
	/// </summary>
	class UnlockConnectionsAction : AbstractAction
	{
		ICFCRoutingImplementationObject _impl;
		ICFCConnectionPathTable _oldTable;
		IList<ICFCRoutingConnection2> _connections;

		public UnlockConnectionsAction(IHost host, IList<ICFCRoutingConnection2> connections)
			: base(host)
		{
			_impl = host.RoutingImplementationObject;
			_connections = connections;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			// Null until Redo runs, and also null when Clone does not yield an
			// ICFCConnectionPathTable; Undo then does nothing.
			if (_oldTable != null)
				_impl.RoutingPaths = _oldTable;
			return new long[0];
		}

		public override object Redo()
		{
			_oldTable = _impl.RoutingPaths.Clone() as ICFCConnectionPathTable;
			foreach (ICFCRoutingConnection2 connection in _connections)
				connection.IsLocked = false;
			return new long[0];
		}
	}
}
