/*
 * Draws and describes the common CFC block elements on the graphical editor grid. Each cell holds
 * only an item id and looks up its model element through the adapter's host whenever it paints or
 * answers a query, so the picture always follows the current model. Derived cells paint themselves
 * by calling the protected Draw helpers: the border first, then markers such as the bookmark,
 * breakpoint, current statement and execution-order badge. Each marker helper takes a flag that
 * moves it down by one grid unit. Derived cells also supply text-cell lookup and keyboard
 * neighbour navigation. The Added/Deleted/Changed/Accepted flags are set from outside and only
 * change how the border is coloured.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Breakpoints;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.CFCEditor
{
	abstract class CFCBasicElementCell : CFCCell, ICFCBasicElementCell
	{
		#region Protected Static Properties

		/// <summary>
		/// Shared by every cell to centre the execution-order number both horizontally and
		/// vertically inside its badge.
		/// </summary>
		static CFCBasicElementCell()
		{
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment = StringAlignment.Center;
			s_stringFormat.LineAlignment = StringAlignment.Center;
		}
		#endregion

		#region Construction
		public CFCBasicElementCell(GfxEdAdapter adapter, long nItemId, bool bHasExecutionOrder)
			: base(adapter, nItemId)
		{
			_bHasExecutionOrder = bHasExecutionOrder;
		}
		#endregion

        #region Group Move
        public bool GroupEnabled { get; set; }
        #endregion

		#region GfxLogicCell

		/// <summary>
		/// Starting from the cell's own size, the left edge moves out by one grid unit and the
		/// bottom grows by one grid unit when the element shows an execution order. The right edge
		/// stays where it was.
		/// </summary>
		public override System.Drawing.Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rect = new Rectangle(Point.Empty, Size);

				if (_bHasExecutionOrder)
				{
					rect.X -= Adapter.GridSize;
					rect.Width += Adapter.GridSize;
					rect.Height += Adapter.GridSize;
				}

				return rect;
			}
		}

		public override Size PreferredSize
		{
			get { return Size; }
		}

		public override bool UserCanMove
		{
			get { return true; }
		}

		public override bool UserCanResize
		{
			get { return false; }
		}

		public override bool UserCanSelect
		{
			get { return true; }
		}
		#endregion

		#region ICFCLogicElementCell
		ICFCTextCell ICFCBasicElementCell.GetTextCellForPinCell(ICFCPinCell pinCell)
		{
			return GetTextCellForPinCell(pinCell as CFCPinCell);
		}

		IGfxCell ICFCBasicElementCell.GetNeighborCellOfTextCell(ICFCTextCell textCell, NeighborDirection direction)
        {
            return GetNeighborCellOfTextCell(textCell as CFCTextCell, (GfxDirection)direction) as IGfxCell;
		}

        ICFCTextCell ICFCBasicElementCell.NameTextCell
        {
            get { return GetNameTextCell(); }
        }

		public abstract CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell);
		public abstract GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction);
        #endregion

        #region Methods
        /// <summary>
        /// Marks the element as out of page when its owning page is known and the element's
        /// absolute bounds do not fit fully inside the working area chosen by its PageArea. An
        /// out-of-page element gets a red hatched fill except in print mode. Otherwise the element
        /// is filled with its normal or selected colour and outlined.
        /// </summary>
        protected void DrawBorder(Graphics g, Rectangle rect)
		{
            Debug.Assert(g != null);
			bool outOfPage = false;
			ICFCElement2 element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement2;
			if (element != null)
			{
				ICFCPage ownPage = element.OwningPage;
				if (ownPage != null)
				{
					// Page width, height and margin are stored in grid units. Zero or negative
					// values fall back to the option defaults before they are scaled to pixels.
					int width = ownPage.Bounds.Width;
					width = width <= 0 ? OptionsHelper.DefaultPageWidth : width;
					int height = ownPage.Bounds.Height;
					height = height <= 0 ? OptionsHelper.DefaultPageHeight : height;
					int margin = ownPage.MarginWidth;
					margin = margin <= 0 ? OptionsHelper.DefaultMarginWidth : margin;

					width = width * Adapter.GridSize;
					height = height * Adapter.GridSize;
					margin = margin * Adapter.GridSize;

					Rectangle workingArea = Rectangle.Empty;
					// Example with a page 100 wide and 50 high, a margin of 5 and GridSize 10:
					// Page gives x 50 to 950, LeftMargin gives 0 to 50, RightMargin gives 950 to
					// 1000, LeftMarginCutThrough gives 0 to 950 and RightMarginCutThrough gives 50
					// to 1000. The height is 0 to 500 in every case.
					switch (element.PageArea)
					{
						case PageArea.Page:
						default:
							workingArea = new Rectangle(margin, 0, width - 2 * margin, height);
							break;
						case PageArea.LeftMargin:
							workingArea = new Rectangle(0, 0, margin, height);
							break;
						case PageArea.RightMargin:
							workingArea = new Rectangle(width - margin, 0, margin, height);
							break;
						case PageArea.LeftMarginCutThrough:
							workingArea = new Rectangle(0, 0, margin + (width - 2 * margin), height);
							break;
						case PageArea.RightMarginCutThrough:
							workingArea = new Rectangle(margin, 0, width - margin, height);
							break;
					}

					if (!workingArea.Contains(AbsoluteBounds))
						outOfPage = true;
				}
			}

			Color bgColor = this.Selected ? SelectedBackColor : this.BackColor;
			Color borderColor = this.Selected ? SelectedDarkBackColor : this.DarkBackColor;
			// Status colours apply only to unselected cells, and only one colour wins, in the
			// order Added, Deleted, Changed, Accepted.
			if (!Selected)
			{
				if (this._bAdded)
					borderColor = Color.Green;
				else
					if (this._bDeleted)
						borderColor = Color.Blue;
					else
						if (this._bChanged)
							borderColor = Color.Red;
						else
							if (this._bAccepted)
								borderColor = Color.Gold;
			}


			if (outOfPage && !Adapter.PrintMode)
			{
				using (Brush hatchBrush = new HatchBrush(HatchStyle.BackwardDiagonal, Color.Red, bgColor))
				using (Pen redPen = new Pen(Color.Red))
				{
					g.FillRectangle(hatchBrush, rect);
					g.DrawRectangle(redPen, rect);
				}
			}
			else
			{
				// A thick border of 3 marks any cell that is selected or carries a status flag.
				// All other cells get a 1-pixel outline.
				float borderWidth = this.Selected || this._bAccepted || _bAdded || _bChanged || _bDeleted ? 3F : 1F;
				using (Brush backgroundBrush = new SolidBrush(bgColor))
				using (Pen borderPen = new Pen(borderColor, borderWidth))
				{
					g.FillRectangle(backgroundBrush, rect);
					g.DrawRectangle(borderPen, rect);
				}
			}

			// Group membership adds a thick selection-coloured outline on top of the normal
			// border, so a cell in a group still looks highlighted without being selected.
			if (this.GroupEnabled && !Selected)
			{
				bgColor = this.SelectedBackColor;
				borderColor = this.SelectedDarkBackColor;

				float borderWidth = 3F;
				using (Brush backgroundBrush = new SolidBrush(bgColor))
				using (Pen groupRectPen = new Pen(borderColor, borderWidth))
				{
					g.DrawRectangle(groupRectPen, rect);
				}
			}
		}

        private static readonly Pen EXECUTIONORDER_FOREGROUND_PEN = new Pen(Color.DarkGreen);
        private static readonly Brush EXECUTIONORDER_FOREGROUND_BRUSH = new SolidBrush(Color.DarkGreen);
        private static readonly Brush EXECUTIONORDER_BACKGROUND_BRUSH = new SolidBrush(Color.FromArgb(234, 247, 226));

		/// <summary>
		/// The badge sits at the top-right corner of the element. For example, with GridSize 10,
		/// bounds right at 200 and top at 100, the rectangle is (190, 94, 10, 10). It is twice as
		/// wide for orders above 99 so that three digits fit. The number is drawn at four fifths of
		/// the cell font size.
		/// </summary>
		protected void DrawExecutionOrder(Graphics g, bool bOffset)
        {
            Debug.Assert(g != null);
            ICFCItem item = Adapter.Host.ImplementationObject.Find(ItemId);
            int nExecutionOrder = Adapter.Host.ImplementationObject.GetExecutionOrder(item);
            
			Rectangle rect = AbsoluteBounds;
            Rectangle r = new Rectangle(rect.Right - Adapter.GridSize, rect.Top - Adapter.GridSize / 2 - 1, nExecutionOrder>99 ? 2 * Adapter.GridSize : Adapter.GridSize, Adapter.GridSize);
			if (bOffset)
				r.Offset(0, Adapter.GridSize);

            GraphicsHelper.FillRoundRectangle(g, EXECUTIONORDER_BACKGROUND_BRUSH, r, 3);
            GraphicsHelper.DrawRoundRectangle(g, EXECUTIONORDER_FOREGROUND_PEN, r, 3);
			using (Font font = new Font(Font.FontFamily, 4.0F * Font.Size / 5.0F))
				g.DrawString(nExecutionOrder.ToString(), font, EXECUTIONORDER_FOREGROUND_BRUSH, r, s_stringFormat);
        }

		protected void DrawBookmarkIfSet(Graphics g, bool bOffset)
		{
			IBookmarkManager bookmarkMgr = APEnvironment.BookmarkMgrOrNull;
			if (bookmarkMgr != null)
			{
				// The bookmark is looked up at sub-position 0 of this item, which is the position
				// of the element itself.
				if (bookmarkMgr.GetBookmark(Adapter.Host.ProjectHandle, Adapter.Host.ObjectGuid, PositionHelper.CombinePosition(ItemId, (short)0)) != null)
				{
					Rectangle rect = AbsoluteBounds;
					Rectangle r = new Rectangle(rect.Left, rect.Top + 1, Adapter.GridSize, Adapter.GridSize - 2);
					if (bOffset)
						r.Offset(0, Adapter.GridSize);

					g.FillRectangle(Brushes.Cyan, r);
					g.DrawRectangle(Pens.DarkCyan, r);
				}
			}
		}

		protected void DrawBreakpointIfSet(Graphics g, bool bOffset)
		{
			// Breakpoints are drawn only while an application is online.
			if (Adapter.Host.OnlineState.OnlineApplication == Guid.Empty)
				return;

			IBPManager7 bpMgr = APEnvironment.BPMgrOrNull;
			if (bpMgr != null)
			{
				IBP[] breakpoints = bpMgr.GetBreakpoints(Adapter.Host.OnlineState.OnlineApplication, Adapter.Host.ProjectHandle, Adapter.Host.ObjectGuid);

				IBP breakpoint = null;
				if (breakpoints != null)
				{
					// Any breakpoint whose position splits to this item id counts, whatever its
					// sub-position. The first match in the list is used.
					foreach (IBP curBreakpoint in breakpoints)
					{
						long id;
						short sub;
						PositionHelper.SplitPosition(curBreakpoint.Position, out id, out sub);
						if (id == ItemId)
						{
							breakpoint = curBreakpoint;
							break;
						}
					}
				}
				if (breakpoint != null)
				{
					Rectangle rect = AbsoluteBounds;
					// With GridSize 10, the offset is 3, so the marker is a 6x6 square centred in
					// the top-left grid cell.
					Point center = new Point(rect.Left + Adapter.GridSize / 2, rect.Top + Adapter.GridSize / 2);
					int offset = Adapter.GridSize / 2 - 2;
					Rectangle r = new Rectangle(center.X - offset, center.Y - offset, 2 * offset, 2 * offset);
					if (bOffset)
						r.Offset(0, Adapter.GridSize);

					if (bpMgr != null)
					{
						IBPHelper helper = bpMgr.CreateBreakpointHelper();
						// The extended helper also receives the online instance path. Otherwise
						// painting falls back to the basic helper.
						if (helper is IBPHelper2)
							((IBPHelper2)helper).PaintBreakpoint(breakpoint, Adapter.Host.OnlineState.InstancePath, g, r);
						else
							helper.PaintBreakpoint(breakpoint, g, r);
					}
					else
					{
						if (breakpoint.IsEnabled)
						{
							g.FillEllipse(Brushes.DarkRed, r);
							g.DrawEllipse(Pens.DarkRed, r);
						}
						else
						{
							g.FillEllipse(Brushes.LightGray, r);
							g.DrawEllipse(Pens.DarkRed, r);
						}
					}
				}
			}
		}

		protected void DrawCurrentStatementIfSet(Graphics g, bool bOffset)
		{
			// The marker appears only when this element is the current position and inline
			// monitoring is active.
			if (Adapter.CurrentPositionId == ItemId)
			{
				if (Adapter.InlineMonitoring != null)
				{
					Rectangle rect = AbsoluteBounds;
					int left = AbsoluteBounds.X + Adapter.GridSize / 2 - 4;
					int top = AbsoluteBounds.Y + Adapter.GridSize / 2 - 4;
					if (bOffset)
						top += Adapter.GridSize;

					// These points trace an 8x8 arrow pointing right, centred on the middle of the
					// top-left grid cell.
					Point[] points = new Point[8];
					points[0] = new Point(left, top + 2);
					points[1] = new Point(left + 4, top + 2);
					points[2] = new Point(left + 4, top + 0);
					points[3] = new Point(left + 8, top + 4);
					points[4] = new Point(left + 4, top + 8);
					points[5] = new Point(left + 4, top + 6);
					points[6] = new Point(left + 0, top + 6);
					points[7] = new Point(left + 0, top + 2);

					g.FillPolygon(Brushes.Yellow, points);
					g.DrawPolygon(Pens.Black, points);
				}
			}
		}
		#endregion

		#region GfxCell
		/// <summary>
		/// Repaints on every selection change, because DrawBorder picks its colours and border
		/// width from Selected.
		/// </summary>
		protected override void OnSelectedChanged(EventArgs e)
		{
			base.OnSelectedChanged(e);
			Invalidate();
		}
		#endregion

		#region Events
		#endregion

		#region CFCTextCell Specific Functions

		internal abstract CFCTextCell GetNameTextCell();

		/// <summary>
		/// For a complex element, the name text comes after one text per input and output pin. For
		/// example, 2 inputs and 1 output give Texts[3]. A simple element uses Texts[0]. Returns
		/// null when the item is not an element.
		/// </summary>
		protected CFCTextCell GetInputAssistantTargetCell(bool bComplex)
		{
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			if (element == null)
				return null;

			int nTextIndex = bComplex ? (element.Inputs.Count + element.Outputs.Count) : 0;

			ICFCText text = element.Texts[nTextIndex] as ICFCText;

			return Adapter.GetCellForItem(text.Id) as CFCTextCell;
		}

		protected CFCTextCell GetTextCellOfSimpleElement()
		{
			ICFCText text = ((Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement).Texts[0] as ICFCText);
			return Adapter.GetCellForItem(text.Id) as CFCTextCell;
		}
		#endregion

		#region Message indication
		/// <summary>
		/// Messages are shown only when the adapter's control sits inside a CFCEditor. They are
		/// drawn by the name text cell, not by the element itself.
		/// </summary>
		protected void DrawMessageIndications(Graphics g)
		{
			//get the message controller
			CFCEditor editor = this.Adapter.Control.Parent as CFCEditor;
			if (editor != null)
			{
				//get the messages for this ICFCElement
				var messages = editor.MessageIndicationController.GetMessageIndications(p => p.ItemId == this.ItemId);
				if (messages.Any())
				{
					//get nametextcell
					var nameTextCell = this.GetNameTextCell();
					if (nameTextCell != null)
					{
						nameTextCell.DrawMessageIndication(g, messages);
					}
				}
			}
		}
		#endregion

		#region ICFCBasicOperationElementCell

		public bool Added
		{
			get { return _bAdded; }
			set { _bAdded = value; }
		}

		public bool Deleted
		{
			get { return _bDeleted; }
			set { _bDeleted = value; }
		}

		public bool Changed
		{
			get { return _bChanged; }
			set { _bChanged = value; }
		}

		public bool Accepted
		{
			get { return _bAccepted; }
			set { _bAccepted = value; }
		}

		public bool DeletedAfter
		{
			get { return _bDeletedAfter; }
			set { _bDeletedAfter = value; }
		}

		public bool DeletedBefore
		{
			get { return _bDeletedBefore; }
			set { _bDeletedBefore = value; }
		}

		/// <summary>
		/// Each pin-count property looks the element up again on every read and passes on its
		/// limit.
		/// </summary>
		int ICFCBasicElementCell.MaxInputPinCount
		{
			get { ICFCElement e = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement; Debug.Assert(e != null); return e.MaxInputPinCount; }
		}

		int ICFCBasicElementCell.MaxOutputPinCount
		{
			get { ICFCElement e = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement; Debug.Assert(e != null); return e.MaxOutputPinCount; }
		}

		int ICFCBasicElementCell.MinInputPinCount
		{
			get { ICFCElement e = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement; Debug.Assert(e != null); return e.MinInputPinCount; }
		}

		int ICFCBasicElementCell.MinOutputPinCount
		{
			get { ICFCElement e = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement; Debug.Assert(e != null); return e.MinOutputPinCount; }
		}
		
		#endregion
		#region Variables

		private bool _bHasExecutionOrder;

		protected bool _bAdded;
		protected bool _bDeleted;
		protected bool _bChanged;
		protected bool _bAccepted;
		protected bool _bDeletedAfter;
		protected bool _bDeletedBefore;

		private static readonly StringFormat s_stringFormat;
		#endregion

		#region IGfxCell Members

		/// <summary>
		/// These explicit IGfxCell members pass straight through to the inherited cell state.
		/// </summary>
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
