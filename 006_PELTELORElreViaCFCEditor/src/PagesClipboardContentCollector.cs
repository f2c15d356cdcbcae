/*
 * Collects what copying pages puts on the clipboard by visiting CFC items. A page is kept when its
 * id is among the selected ids, and an element is kept when its owning page is one of them. Every
 * connection that is visited is recorded. ItemsToCopy then keeps only the connections whose two
 * pins both belong to collected elements. The id set is fixed in the constructor, so the visit
 * must finish before ItemsToCopy is read, and every read rebuilds the pin set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Collects what copying pages takes to the clipboard: the selected pages, the elements on them
	/// and the connections between those elements' pins.
	/// </summary>
	internal class PagesClipboardContentCollector : AbstractCFCItemVisitor
	{
		private readonly HashSet<long> _pageIds;
		private readonly List<ICFCItem> _items = new List<ICFCItem>();
		private readonly List<ICFCConnection> _connections = new List<ICFCConnection>();

		public PagesClipboardContentCollector(PageSelectionAdapter adapter)
		{
			// A null selection from the adapter gives an empty set, and then nothing but
			// connections gets collected.
			_pageIds = new HashSet<long>(adapter.SelectedPageIds ?? new long[0]);
		}

		public ICFCItem[] ItemsToCopy
		{
			get
			{
				HashSet<long> pinIds = new HashSet<long>();
				foreach (ICFCElement element in _items.OfType<ICFCElement>())
				{
					foreach (ICFCPin pin in element.Inputs.Concat(element.Outputs).OfType<ICFCPin>())
						pinIds.Add(pin.Id);
				}
				// A connection is copied only when both its source pin and its destination pin are
				// on collected elements. For example, a connection from an element on a selected
				// page to one on an unselected page is dropped.
				return _items.Concat(_connections.Where(c => pinIds.Contains(c.SourcePinId) && pinIds.Contains(c.DestinationPinId)).Cast<ICFCItem>()).ToArray();
			}
		}

		protected override bool DoAction(ICFCPage item)
		{
			if (_pageIds.Contains(item.Id))
				_items.Add(item);
			return false;
		}

		protected override bool DoAction(ICFCElement item)
		{
			// Elements that don't implement ICFCElement2 have no owning page id and are never
			// collected.
			ICFCElement2 element = item as ICFCElement2;
			if (element != null && _pageIds.Contains(element.OwningPageId))
				_items.Add(item);
			return false;
		}

		protected override void DoAction(ICFCConnection item)
		{
			// Connections are kept whatever their page; the filtering happens in ItemsToCopy.
			_connections.Add(item);
		}
	}
}
