// Stand-in for the platform's graphical editor control library: a cell of a GfxEdControl, a
// rectangle (relative to its parent cell) with sub-cells, that paints itself in three layers.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxCell
    {
        private Rectangle _bounds;
        private GfxCellCollection _cells;

        public GfxCell()
        {
            Visible = true;
            Enabled = true;
            LocalEnabled = true;
            Attributes = new GfxCellAttributes(DefaultAttributes);
        }

        public static GfxCellAttributes DefaultAttributes { get; set; }

        public GfxCellAttributes Attributes { get; set; }

        /// <summary>The control that shows the cell: the root cell's.</summary>
        public GfxEdControl Control
        {
            get { return Parent != null ? Parent.Control : OwnerControl; }
        }

        internal GfxEdControl OwnerControl { get; set; }

        public GfxCell Parent { get; internal set; }

        public GfxCellCollection Cells
        {
            get
            {
                if (_cells == null)
                    _cells = new GfxCellCollection(this);
                return _cells;
            }
        }

        public object Item { get; set; }

        public virtual bool Visible { get; set; }

        public bool LocalEnabled { get; set; }

        public virtual bool Enabled
        {
            get { return LocalEnabled && (Parent == null || Parent.Enabled); }
            set { LocalEnabled = value; }
        }

        public virtual string Text { get; set; }

        public virtual bool Selected { get; set; }

        public Color BackColor { get; set; }

        /// <summary>The font of the cell's attributes, else the control's.</summary>
        public Font Font
        {
            get
            {
                Font font = Attributes != null ? Attributes[StandardCellAttributes.FONT] as Font : null;
                return font ?? (Control != null ? Control.Font : SystemFonts.DefaultFont);
            }
        }

        public virtual bool UserCanMove { get; set; }

        public virtual bool UserCanResize { get; set; }

        public virtual bool UserCanSelect { get; set; }

        public virtual Size PreferredSize { get; set; }

        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public Point Location
        {
            get { return _bounds.Location; }
            set { _bounds.Location = value; }
        }

        public Size Size
        {
            get { return _bounds.Size; }
            set { _bounds.Size = value; }
        }

        public int Left { get { return _bounds.Left; } set { _bounds.X = value; } }

        public int Top { get { return _bounds.Top; } set { _bounds.Y = value; } }

        public int Width { get { return _bounds.Width; } set { _bounds.Width = value; } }

        public int Height { get { return _bounds.Height; } set { _bounds.Height = value; } }

        public int Right { get { return _bounds.Right; } }

        public int Bottom { get { return _bounds.Bottom; } }

        /// <summary>The location on the canvas (the parents' locations added).</summary>
        public Point AbsoluteLocation
        {
            get
            {
                Point pt = Location;
                for (GfxCell p = Parent; p != null; p = p.Parent)
                    pt.Offset(p.Location);
                return pt;
            }
        }

        public Rectangle AbsoluteBounds
        {
            get { return new Rectangle(AbsoluteLocation, Size); }
        }

        /// <summary>The cell's own area, in its coordinates.</summary>
        public virtual Rectangle DisplayRectangle
        {
            get { return new Rectangle(Point.Empty, Size); }
        }

        public Rectangle RectangleToCanvas(Rectangle rect)
        {
            Point pt = AbsoluteLocation;
            rect.Offset(pt);
            return rect;
        }

        public virtual Size GetPreferredSize(Graphics measurementGraphics)
        {
            return PreferredSize.IsEmpty ? Size : PreferredSize;
        }

        public void Focus()
        {
            if (Control != null)
                Control.FocusedCell = this;
        }

        public bool Contains(GfxCell cell, bool recursive)
        {
            foreach (GfxCell child in Cells)
            {
                if (child == cell || (recursive && child.Contains(cell, true)))
                    return true;
            }
            return false;
        }

        /// <summary>The sub-cell at a point of this cell's coordinates, or null.</summary>
        public GfxCell GetChildAt(Point point)
        {
            for (int i = Cells.Count - 1; i >= 0; i--)
            {
                if (Cells[i].Visible && Cells[i].Bounds.Contains(point))
                    return Cells[i];
            }
            return null;
        }

        public void Invalidate()
        {
            if (Control != null)
                Control.Invalidate();
        }

        public void Refresh()
        {
            if (Control != null)
                Control.Refresh();
        }

        /// <summary>Paints the cell and its visible sub-cells, layer by layer.</summary>
        public void Paint(PaintEventArgs e)
        {
            if (!Visible)
                return;
            OnPaintBelowCellLayer(e);
            OnPaintCellLayer(e);
            foreach (GfxCell child in Cells)
                child.Paint(e);
            OnPaintAboveCellLayer(e);
        }

        protected virtual void OnPaintBelowCellLayer(PaintEventArgs e) { }

        protected virtual void OnPaintCellLayer(PaintEventArgs e) { }

        protected virtual void OnPaintAboveCellLayer(PaintEventArgs e) { }

        protected virtual void OnSelectedChanged(EventArgs e) { }

        protected virtual void OnDoubleClick(EventArgs e) { }

        protected virtual void OnMouseLeave(EventArgs e) { }

        protected virtual void OnMouseEnter(EventArgs e) { }
    }
}
