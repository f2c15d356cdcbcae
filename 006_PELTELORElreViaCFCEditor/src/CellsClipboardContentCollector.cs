/*
 * Visits an implementation object to gather what a copy puts on the clipboard. DoAction for
 * elements keeps those whose cells are selected; DoAction for connections records every
 * connection, and ItemsToCopy then keeps only the connections with both pins on kept elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Collects what a copy takes to the clipboard: the elements whose cells are selected, and the
	/// connections between their pins.
	/// </summary>
	class CellsClipboardContentCollector : AbstractCFCItemVisitor
	{
		private readonly GfxEdAdapter _adapter;
		private readonly List<ICFCItem> _elements = new List<ICFCItem>();
		private readonly List<ICFCConnection> _connections = new List<ICFCConnection>();

		public CellsClipboardContentCollector(GfxEdAdapter adapter)
		{
			_adapter = adapter;
		}

		public ICFCItem[] ItemsToCopy
		{
			get
			{
				// A connection from a selected box to an unselected one is dropped, because its
				// destination pin id is not in this set.
				HashSet<long> pinIds = new HashSet<long>();
				foreach (ICFCElement element in _elements.OfType<ICFCElement>())
				{
					foreach (ICFCPin pin in element.Inputs.Concat(element.Outputs).OfType<ICFCPin>())
						pinIds.Add(pin.Id);
				}
				// Elements come first, then connections, each in the order they were visited.
				return _elements.Concat(_connections.Where(c => pinIds.Contains(c.SourcePinId) && pinIds.Contains(c.DestinationPinId)).Cast<ICFCItem>()).ToArray();
			}
		}

		protected override bool DoAction(ICFCElement item)
		{
			GfxCell cell = _adapter.GetCellForItem(item.Id);
			if (cell != null && cell.Selected)
				_elements.Add(item);
			return false;
		}

		protected override void DoAction(ICFCConnection item)
		{
			_connections.Add(item);
		}
	}
}
