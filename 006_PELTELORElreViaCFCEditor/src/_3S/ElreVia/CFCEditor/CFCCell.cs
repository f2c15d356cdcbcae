/*
 * Provides the base for every CFC editor cell: it binds a graphical cell to one model item through
 * the adapter and item id. Model data such as input-assistant categories is looked up by that id
 * on demand. Text chosen in the input assistant is routed to a target text cell supplied by the
 * derived class. The base also derives the selection and border colours from BackColor. Mouse
 * enter and leave trigger a repaint so that the hover overlay drawn above the cell layer follows
 * the pointer. Explicit IGfxCell members adapt the GfxCell tree to the interface types.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.InputAssistant;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
	abstract class CFCCell : GfxCell, ICFCCell
	{
		#region Construction
		public CFCCell(GfxEdAdapter adapter, long nItemId)
		{
			_adapter = adapter;
			_nItemId = nItemId;
		}
		#endregion

		#region Public

		public GfxEdAdapter Adapter
		{
			get { return _adapter; }
		}

		public long ItemId
		{
			get { return _nItemId; }
		}

		public abstract GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative);

		#endregion

		#region IInputAssistantActivationContext
		/// <summary>
		/// Null when the item is no longer found in the implementation object.
		/// </summary>
		public IInputAssistantCategory[] InputAssistantCategories
		{
            get
            {
                ICFCItem item = Adapter.Host.ImplementationObject.Find(ItemId);
                return item == null ? null : item.InputAssistantCategories;
            }
		}
		#endregion

	    #region ICFCCell Members

        IGfxCell ICFCCell.GetNeighborCell(NeighborDirection direction, bool alternative)
	    {
            return GetNeighborCell((GfxDirection)direction, alternative) as IGfxCell;
	    }

		#endregion
		#region Methods
        /// <summary>
        /// Receives the and processes the completed statement from the input assistant
        /// </summary>
        /// <param name="stText">The statement</param>
        public void InputAssistantCompleted(string stText)
        {
            CFCTextCell c_inputAssistantTargetCel = GetInputAssistantTargetCell();
            if (c_inputAssistantTargetCel != null)
                c_inputAssistantTargetCel.DoEdit(stText);
        }

        /// <summary>
        /// Derived Cells can give their user object to the input assistnt 
        /// </summary>
        protected abstract CFCTextCell GetInputAssistantTargetCell();

		#endregion

		#region Colors
		protected Color DarkBackColor
		{
			get { return ControlPaint.Dark(BackColor); }
		}

		/// <summary>
		/// Rotates the colour channels so the selection tint differs from BackColor. For example,
		/// (255, 200, 100) becomes (100, 255, 200). The alpha is dropped, so the result is always
		/// opaque.
		/// </summary>
		protected Color SelectedBackColor
		{
			get { return Color.FromArgb(BackColor.B, BackColor.R, BackColor.G); }
		}

		protected Color SelectedDarkBackColor
		{
			get { return ControlPaint.Dark(SelectedBackColor); }
		}
		#endregion

		#region GfxOutputCell

		/// <summary>
		/// A gray overlay with alpha 96 out of 255, so the cell stays visible under the hover
		/// shading.
		/// </summary>
		private static readonly Brush HOVER_BRUSH = new SolidBrush(Color.FromArgb(96, Color.Gray));

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			Refresh();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Refresh();
		}

		/// <summary>
		/// The overlay is drawn only on selectable cells that are the control's hovered cell.
		/// </summary>
		protected override void OnPaintAboveCellLayer(PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer(e);

			if (UserCanSelect && this == Adapter.Control.HoveredCell)
				e.Graphics.FillRectangle(HOVER_BRUSH, AbsoluteBounds);
		}
		#endregion

		#region Variables
		private GfxEdAdapter _adapter;
		private long _nItemId;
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

        /// <summary>
        /// Yields only the children that implement IGfxCell. The sequence is empty when Cells is
        /// null.
        /// </summary>
        IEnumerable<IGfxCell> IGfxCell.Cells
        {
            get
            {
                if (this.Cells != null)
                {
                    foreach (GfxCell cell in this.Cells)
                    {
                        if (cell is IGfxCell)
                            yield return (IGfxCell)cell;
                    }
                }
            }
        }

        IGfxCell IGfxCell.Parent
        {
            get { return this.Parent as IGfxCell; }
        }

        void IGfxCell.Focus()
        {
            this.Focus();
        }

        IGfxCell IGfxCell.GetChildAt(Point point)
        {
            return GetChildAt(point) as IGfxCell;
        }

        /// <summary>
        /// Cells that are not GfxCell instances are never reported as contained.
        /// </summary>
        bool IGfxCell.Contains(IGfxCell cell, bool recursive)
        {
            if (cell is GfxCell)
                return this.Contains((GfxCell)cell, recursive);

            return false;
        }
        #endregion
    }
}
