using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Comment element cell: a multi-line comment text; it has no pins and no execution order.
	/// </summary>
	class CFCCommentElementCell : CFCBasicElementCell
	{
		public CFCCommentElementCell(GfxEdAdapter adapter, long nItemId)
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
			DrawBorder(e.Graphics, AbsoluteBounds);
			DrawBookmarkIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			// The text lies inside the box: every direction leads to it.
			return GetTextCellOfSimpleElement();
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			return this;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return GetTextCellOfSimpleElement();
		}
	}
}
