/*
 * Moves the selected items to the end of a page's execution order as an undoable action. Redo
 * keeps the full item array in _oldOrder before reordering and Undo restores it, so Undo needs a
 * prior Redo.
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
	/// Puts the selected elements at the end of the execution order, keeping their order.
	/// </summary>
	class SendToBackAction : AbstractAction
	{
		long[] _itemIds;
		long _nPageId;
		ICFCItem[] _oldOrder;

		public SendToBackAction(IHost host, long[] itemIds, long nPageId)
			: base(host)
		{
			// Redo calls Contains on this array, so null is refused up front.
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
			// The selected items keep their current execution order, not the order of _itemIds:
			// order A, B, C, D with the ids of D and B selected gives A, C, B, D.
			List<ICFCItem> selected = ordered.Where(i => _itemIds.Contains(i.Id)).ToList();
			ordered.RemoveAll(selected.Contains);
			ordered.AddRange(selected);
			SetExecutionOrder(implObj, _nPageId, ordered);
			return _itemIds;
		}
	}
}
