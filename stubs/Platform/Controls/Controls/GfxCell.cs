// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxCell
    {
        public static PELTELOR.ElreVia.Core.GfxCellAttributes DefaultAttributes { get; set; }
        public virtual System.Drawing.Size PreferredSize { get; set; }

        public virtual bool UserCanMove { get; set; }

        public virtual bool UserCanResize { get; set; }

        public virtual bool UserCanSelect { get; set; }

        public virtual System.Drawing.Rectangle DisplayRectangle { get; set; }

        protected virtual void OnPaintBelowCellLayer(System.Windows.Forms.PaintEventArgs e) { }

        protected virtual void OnSelectedChanged(System.EventArgs e) { }

        public virtual System.Drawing.Size GetPreferredSize(System.Drawing.Graphics measurementGraphics) { throw new System.NotImplementedException(); }

        protected virtual void OnPaintAboveCellLayer(System.Windows.Forms.PaintEventArgs e) { }

        protected virtual void OnDoubleClick(System.EventArgs e) { }

        protected virtual void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e) { }

        protected virtual void OnMouseLeave(System.EventArgs e) { }

        protected virtual void OnMouseEnter(System.EventArgs e) { }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public string Text { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell Parent { get; set; }

        public PELTELOR.ElreVia.Utilities.GfxCellCollection Cells { get; set; }

        public System.Drawing.Rectangle AbsoluteBounds { get; set; }

        public bool Selected { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public System.Drawing.Size Size { get; set; }

        public System.Drawing.Point Location { get; set; }

        public int Bottom { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IAbsoluteLocation AbsoluteLocation { get; set; }

        public int Top { get; set; }

        public int Left { get; set; }

        public int Right { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public void Focus()
        {
            throw new System.NotImplementedException();
        }

        public bool Contains(PELTELOR.ElreVia.Controls.Controls.GfxCell arg0, bool recursive)
        {
            throw new System.NotImplementedException();
        }

        public object GetChildAt(System.Drawing.Point point)
        {
            throw new System.NotImplementedException();
        }

        public object RectangleToCanvas(object displayRectangle)
        {
            throw new System.NotImplementedException();
        }

        public void Invalidate()
        {
            throw new System.NotImplementedException();
        }

        public void Refresh()
        {
            throw new System.NotImplementedException();
        }
        public object Item { get; set; }

        public bool LocalEnabled { get; set; }

        public PELTELOR.ElreVia.Core.GfxCellAttributes Attributes { get; set; }
    }
}
