/*
 * Draws a return element's cell and sets keyboard navigation among the cell, its text and its
 * first input pin. Only Left moves out of the cell, to the text; from the text, Left goes on to
 * the first input pin and any other direction leads back to the cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Return element cell: its text, after its input pin.
	/// </summary>
	class CFCReturnElementCell : CFCBasicElementCell
	{
		public CFCReturnElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, true)
		{
		}

		internal override CFCTextCell GetNameTextCell()
		{
			return GetTextCellOfSimpleElement();
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return GetInputAssistantTargetCell(false);
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			// The base layer is painted first, then the border and the execution order, bookmark,
			// breakpoint, current statement and message overlays in that order.
			base.OnPaintCellLayer(e);
			DrawBorder(e.Graphics, AbsoluteBounds);
			DrawExecutionOrder(e.Graphics, false);
			DrawBookmarkIfSet(e.Graphics, false);
			DrawBreakpointIfSet(e.Graphics, false);
			DrawCurrentStatementIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			// Only moving left leads anywhere (to the element's text).
			if (direction == GfxDirection.Left)
				return GetTextCellOfSimpleElement();
			return null;
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Left)
			{
				ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
				// If the element cannot be found or has no inputs, moving left from the text stays
				// here.
				if (element != null && element.Inputs.Count > 0)
					return Adapter.GetCellForItem(element.Inputs[0].Id);
			}
			return this;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return GetTextCellOfSimpleElement();
		}
	}
}
