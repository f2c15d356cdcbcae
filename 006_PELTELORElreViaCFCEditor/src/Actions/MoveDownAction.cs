/*
 * Moves the selected items one place later in a page's execution order as an undoable step. Redo
 * saves the whole item list, gets the page's items in execution order, and swaps each selected
 * item with an unselected one that follows it. It then writes that order back. Undo restores the
 * saved item list.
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
	/// Moves each selected element one place later in the execution order (one at the end stays).
	/// </summary>
	class MoveDownAction : AbstractAction
	{
		long[] _itemIds;
		long _nPageId;
		ICFCItem[] _oldOrder;

		public MoveDownAction(IHost host, long[] itemIds, long nPageId)
			: base(host)
		{
			if (itemIds == null)
				throw new ArgumentNullException("itemIds");
			_itemIds = itemIds;
			_nPageId = nPageId;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			RestoreOrder(GetModifiableImplementationObject(), _oldOrder);
			return _itemIds;
		}

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			_oldOrder = implObj.Items.ToArray();
			List<ICFCItem> ordered = GetExecutionOrderedItems(implObj, _nPageId);
			// Walking from the end lets a block of adjacent selected items move together. Example:
			// order A B C D with B and C selected. At i=2, C swaps with D, giving A B D C; at i=1,
			// B swaps with D, giving A D B C.
			for (int i = ordered.Count - 2; i >= 0; i--)
			{
				if (_itemIds.Contains(ordered[i].Id) && !_itemIds.Contains(ordered[i + 1].Id))
				{
					ICFCItem item = ordered[i];
					ordered[i] = ordered[i + 1];
					ordered[i + 1] = item;
				}
			}
			SetExecutionOrder(implObj, _nPageId, ordered);
			return _itemIds;
		}
	}
}
