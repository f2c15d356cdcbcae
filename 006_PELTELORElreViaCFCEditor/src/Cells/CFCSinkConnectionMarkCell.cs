/*
 * Draws a sink connection mark's cell and sets navigation to the right: the cell leads right to
 * its text, and the text leads right to the cell of the first output pin. Unlike the element
 * cells, it draws no execution order, breakpoint or current statement markers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Sink connection mark cell: the mark's name, before the output pin that goes on with the connection.
	/// </summary>
	class CFCSinkConnectionMarkCell : CFCBasicElementCell
	{
		public CFCSinkConnectionMarkCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, false)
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
			base.OnPaintCellLayer(e);
			// Only the border, the bookmark and the message indications are drawn over the base
			// layer.
			DrawBorder(e.Graphics, AbsoluteBounds);
			DrawBookmarkIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			// Only moving right leads anywhere (to the element's text).
			if (direction == GfxDirection.Right)
				return GetTextCellOfSimpleElement();
			return null;
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Right)
			{
				ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
				// If the mark has no outputs or cannot be found, every move from the text returns
				// this cell.
				if (element != null && element.Outputs.Count > 0)
					return Adapter.GetCellForItem(element.Outputs[0].Id);
			}
			return this;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return GetTextCellOfSimpleElement();
		}
	}
}
