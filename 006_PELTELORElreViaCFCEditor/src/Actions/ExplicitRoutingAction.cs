/*
 * Empties the routing table as an undoable step. Redo keeps a clone of the table before clearing
 * it, and Undo installs that clone as the table again.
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
	/// Routes all connections anew. Undo puts the routing table back as it was.
	/// </summary>
	class ExplicitRoutingAction : AbstractAction
	{
		ICFCRoutingImplementationObject _impl;
		ICFCConnectionPathTable _oldTable;

		public ExplicitRoutingAction(IHost host, ICFCConnectionPathTable routingPaths, ICFCRoutingImplementationObject impl)
			: base(host)
		{
			_impl = impl;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			// Without a preceding Redo there is no snapshot, and Undo does nothing.
			if (_oldTable != null)
				_impl.RoutingPaths = _oldTable;
			return new long[0];
		}

		public override object Redo()
		{
			// The clone is taken first because Clear empties the live table.
			_oldTable = _impl.RoutingPaths.Clone() as ICFCConnectionPathTable;
			_impl.RoutingPaths.Clear();
			return new long[0];
		}
	}
}
