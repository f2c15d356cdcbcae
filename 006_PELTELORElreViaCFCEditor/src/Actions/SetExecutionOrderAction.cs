/*
 * Places one item at a chosen position in a page's execution order as an undoable action. Redo
 * snapshots the item array into _oldOrder and Undo restores that snapshot, so Undo needs Redo to
 * have run.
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
	/// Gives an element a place in the execution order of its page (0 is first; a place beyond the
	/// end puts it last).
	/// </summary>
	class SetExecutionOrderAction : AbstractAction
	{
		long _nItemId;
		/// <summary>
		/// Zero-based target position; it is not checked here, and Redo clamps it.
		/// </summary>
		int _nOrder;
		long _nPageId;
		ICFCItem[] _oldOrder;

		public SetExecutionOrderAction(IHost host, long nItemId, int nOrder, long nPageId)
			: base(host)
		{
			_nItemId = nItemId;
			_nOrder = nOrder;
			_nPageId = nPageId;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			RestoreOrder(GetModifiableImplementationObject(), _oldOrder);
			return new long[] { _nItemId };
		}

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			_oldOrder = implObj.Items.ToArray();
			List<ICFCItem> ordered = GetExecutionOrderedItems(implObj, _nPageId);
			// An id missing from the page's execution order makes Redo change nothing.
			ICFCItem item = ordered.FirstOrDefault(i => i.Id == _nItemId);
			if (item != null)
			{
				ordered.Remove(item);
				// The position is clamped after removal: with four items left, 7 becomes 4 (last)
				// and -2 becomes 0 (first).
				ordered.Insert(Math.Max(0, Math.Min(_nOrder, ordered.Count)), item);
				SetExecutionOrder(implObj, _nPageId, ordered);
			}
			return new long[] { _nItemId };
		}
	}
}
