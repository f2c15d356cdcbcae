/*
 * Removes items from their owning lists as an undoable step. Collect turns the requested ids into
 * items. When bAutoRemoveConnectedItems is set, it also adds the elements on removed pages and the
 * connections at removed pins or elements. Redo removes each item and records the list and index
 * it came from; unless bKeepRouting is set, connections also leave the routing table. Undo
 * reinserts the items in reverse order.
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
	/// Removes items from their lists. With bAutoRemoveConnectedItems the elements of a removed page
	/// and the connections at removed elements and pins go too. Undo puts each item back at its
	/// index.
	/// </summary>
	class RemoveAction : AbstractAction
	{
		long[] _itemIds;
		bool _bAutoRemoveConnectedItems;
		bool _bKeepRouting;
		List<Tuple<ICFCItemList, int, ICFCItem>> _removed;

		public RemoveAction(IHost host, long[] itemIds, bool bAutoRemoveConnectedItems, bool bKeepRouting)
			: base(host)
		{
			if (itemIds == null)
				throw new ArgumentNullException("itemIds");
			_itemIds = itemIds;
			_bAutoRemoveConnectedItems = bAutoRemoveConnectedItems;
			_bKeepRouting = bKeepRouting;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		private IEnumerable<ICFCItem> Collect(ICFCImplementationObject implObj)
		{
			List<ICFCItem> items = new List<ICFCItem>();
			foreach (long id in _itemIds)
			{
				ICFCItem item = implObj.Find(id);
				// Unknown ids and duplicate ids are dropped.
				if (item != null && !items.Contains(item))
					items.Add(item);
			}
			if (_bAutoRemoveConnectedItems)
			{
				// ToList copies the pages first because items grows inside this loop.
				foreach (ICFCPage page in items.OfType<ICFCPage>().ToList())
					items.AddRange(implObj.Items.OfType<ICFCElement2>().Where(e => e.OwningPageId == page.Id && !items.Contains(e)));
				// Pins chosen directly and the input and output pins of every collected element
				// all count as removed. A connection is added when either of its ends is among
				// them.
				HashSet<long> pinIds = new HashSet<long>(items.OfType<ICFCPin>().Select(p => p.Id));
				foreach (ICFCElement element in items.OfType<ICFCElement>())
				{
					foreach (ICFCPin pin in element.Inputs.Concat(element.Outputs).OfType<ICFCPin>())
						pinIds.Add(pin.Id);
				}
				items.AddRange(implObj.Items.OfType<ICFCConnection>().Where(c => !items.Contains(c)
					&& (pinIds.Contains(c.SourcePinId) || pinIds.Contains(c.DestinationPinId))));
			}
			return items;
		}

		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			for (int i = _removed.Count - 1; i >= 0; i--)
			{
				var entry = _removed[i];
				// Reinserting from the last removal back keeps each recorded index right. Example:
				// from A B C D, B is removed at 1, then C at 1. Undo inserts C at 1, giving A C D,
				// then B at 1, giving A B C D. Math.Min limits an index to the current count.
				entry.Item1.Insert(Math.Min(entry.Item2, entry.Item1.Count), entry.Item3);
			}
			return _removed.Select(e => e.Item3.Id).ToArray();
		}

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			_removed = new List<Tuple<ICFCItemList, int, ICFCItem>>();
			foreach (ICFCItem item in Collect(implObj))
			{
				ICFCItemList list = item.OwningList;
				// Items that belong to no list are skipped and are not recorded.
				if (list == null)
					continue;
				// The connection is taken out of the routing table while it is still in its list.
				if (!_bKeepRouting && item is ICFCConnection && implObj is ICFCRoutingImplementationObject)
					Common.RemoveConnectionOutOfRoutingTable(((ICFCRoutingImplementationObject)implObj).RoutingPaths, (ICFCConnection)item, true);
				int nIndex = list.IndexOf(item);
				list.RemoveAt(nIndex);
				_removed.Add(Tuple.Create(list, nIndex, item));
			}
			return _removed.Select(e => e.Item3.Id).ToArray();
		}
	}
}
