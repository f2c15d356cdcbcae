/*
 * Represents a simple input block, which has no execution order, a single text cell and an output
 * pin. Painting draws the border, a bookmark marker without offset and the message indications.
 * Keyboard navigation moves right from the element to its text and from the text to the first
 * output pin. Any other direction from the text returns to the element. A double-click asks inline
 * monitoring, when it is active and the editor is writable, to prepare a value for this element's
 * watch box.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	class CFCInputElementCell : CFCBasicElementCell, ICFCInputElementCell
	{
		public CFCInputElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, false)
		{
		}

		#region CFCTextCell specific
		internal override CFCTextCell GetNameTextCell()
		{
			return GetTextCellOfSimpleElement();
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return GetInputAssistantTargetCell(false);
		}
		#endregion

		#region GfxLogicCell
		/// <summary>
		/// No breakpoint, current-statement or execution-order markers are drawn for input
		/// elements.
		/// </summary>
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);

			DrawBorder(e.Graphics, AbsoluteBounds);
			DrawBookmarkIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}
		#endregion

		#region ICFCLogicElementCell
		/// <summary>
		/// Only Right leads anywhere from the element itself, to its text cell. Every other
		/// direction returns null.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			if (direction == GfxDirection.Right)
				return GetTextCellOfSimpleElement();

			return null;
		}

		/// <summary>
		/// Right from the text goes to the cell of output pin 0. Every other direction returns to
		/// this element cell.
		/// </summary>
		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Right)
			{
				ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
				return Adapter.GetCellForItem(element.Outputs[0].Id);
			}

			return this;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return GetTextCellOfSimpleElement();
		}

		/// <summary>
		/// Does nothing without inline monitoring, in read-only mode, or when the element has no
		/// watch box.
		/// </summary>
		public void PrepareValue()
		{
			if (Adapter.InlineMonitoring != null && !Adapter.ReadOnly)
			{
				ICFCItem element = Adapter.Host.ImplementationObject.Find(ItemId);
				Debug.Assert(element != null);
				WatchBox watchBox = Adapter.InlineMonitoring.GetWatchBox(element);
				if (watchBox != null)
					watchBox.PrepareValue();
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			PrepareValue(); 		
		}

		#endregion
		#region Variables

		#endregion

		#region IGfxCell Members

		System.Drawing.Rectangle IGfxCell.Bounds
		{
			get { return base.Bounds; }
		}

		string IGfxCell.Text
		{
			get { return base.Text; }
		}

		bool IGfxCell.Enabled
		{
			get { return base.Enabled; }
		}

		bool IGfxCell.Visible
		{
			get { return base.Visible; }
		}

		void IGfxCell.Focus()
		{
			this.Focus();
		}
		#endregion
	}
}
