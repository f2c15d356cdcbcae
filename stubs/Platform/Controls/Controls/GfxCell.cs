// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxCell
    {
        public static GfxCellAttributes DefaultAttributes { get; set; }
        public virtual Size PreferredSize { get; set; }

        public virtual bool UserCanMove { get; set; }

        public virtual bool UserCanResize { get; set; }

        public virtual bool UserCanSelect { get; set; }

        public virtual Rectangle DisplayRectangle { get; set; }

        protected virtual void OnPaintBelowCellLayer(PaintEventArgs e) { }

        protected virtual void OnSelectedChanged(EventArgs e) { }

        public virtual Size GetPreferredSize(Graphics measurementGraphics) { throw new NotImplementedException(); }

        protected virtual void OnPaintAboveCellLayer(PaintEventArgs e) { }

        protected virtual void OnDoubleClick(EventArgs e) { }

        protected virtual void OnPaintCellLayer(PaintEventArgs e) { }

        protected virtual void OnMouseLeave(EventArgs e) { }

        protected virtual void OnMouseEnter(EventArgs e) { }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public string Text { get; set; }

        public Rectangle Bounds { get; set; }

        public GfxCell Parent { get; set; }

        public GfxCellCollection Cells { get; set; }

        public Rectangle AbsoluteBounds { get; set; }

        public bool Selected { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public Size Size { get; set; }

        public Point Location { get; set; }

        public int Bottom { get; set; }

        public IAbsoluteLocation AbsoluteLocation { get; set; }

        public int Top { get; set; }

        public int Left { get; set; }

        public int Right { get; set; }

        public Color BackColor { get; set; }

        public void Focus()
        {
            throw new NotImplementedException();
        }

        public bool Contains(GfxCell arg0, bool recursive)
        {
            throw new NotImplementedException();
        }

        public object GetChildAt(Point point)
        {
            throw new NotImplementedException();
        }

        public object RectangleToCanvas(object displayRectangle)
        {
            throw new NotImplementedException();
        }

        public void Invalidate()
        {
            throw new NotImplementedException();
        }

        public void Refresh()
        {
            throw new NotImplementedException();
        }
        public object Item { get; set; }

        public bool LocalEnabled { get; set; }

        public GfxCellAttributes Attributes { get; set; }
    }
}
