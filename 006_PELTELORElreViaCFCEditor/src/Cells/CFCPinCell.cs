using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The cell of a pin of an element: a short line from the element's border, with the padlock of
	/// a locked connection and the mark of a routing collision.
	/// </summary>
	class CFCPinCell : CFCCell, ICFCPinCell
	{
		private const int PADLOCK_SIZE = 8;

		public CFCPinCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId)
		{
			Pen = Common.PEN_DEFAULT;
			UserCanSelect = true;
		}

		/// <summary>
		/// The pen of the pin's line (the monitored value's colour while online).
		/// </summary>
		public Pen Pen { get; set; }

		/// <summary>
		/// True where the pin is drawn as connected although no connection ends at it.
		/// </summary>
		public bool PretendsToBeConnected { get; set; }

		/// <summary>
		/// True while a connection of the pin collides with another in the routing.
		/// </summary>
		public bool IsCollisionDetected { get; set; }

		/// <summary>
		/// The padlock's area on the canvas, at the outer end of the pin.
		/// </summary>
		public Rectangle PadLockRectangle
		{
			get
			{
				Rectangle bounds = AbsoluteBounds;
				ICFCPin pin = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCPin;
				int x = pin != null && pin.Direction == PinDirection.Output ? bounds.Right : bounds.Left - PADLOCK_SIZE;
				return new Rectangle(x, bounds.Top + (bounds.Height - PADLOCK_SIZE) / 2, PADLOCK_SIZE, PADLOCK_SIZE);
			}
		}

		public void DrawPadLock(PaintEventArgs e)
		{
			Rectangle rect = PadLockRectangle;
			e.Graphics.DrawArc(Pens.Black, rect.Left + 1, rect.Top - rect.Height / 2, rect.Width - 2, rect.Height, 180, 180);
			e.Graphics.FillRectangle(Brushes.Goldenrod, rect.Left, rect.Top + rect.Height / 3, rect.Width, rect.Height * 2 / 3);
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			Rectangle bounds = AbsoluteBounds;
			int y = bounds.Top + bounds.Height / 2;
			e.Graphics.DrawLine(IsCollisionDetected ? Common.PEN_SELECTEDCONNECTION : (Pen ?? Common.PEN_DEFAULT), bounds.Left, y, bounds.Right, y);
			if (Selected)
				e.Graphics.DrawRectangle(Pens.Blue, bounds);
		}

		/// <summary>
		/// Left and right lead to the text of the pin (through its element), up and down to the
		/// element.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			CFCBasicElementCell element = Parent as CFCBasicElementCell;
			if (element == null)
				return null;
			if (direction == GfxDirection.Left || direction == GfxDirection.Right)
				return element.GetTextCellForPinCell(this) ?? (GfxCell)element;
			return element;
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			CFCBasicElementCell element = Parent as CFCBasicElementCell;
			return element != null ? element.GetTextCellForPinCell(this) : null;
		}
	}
}
