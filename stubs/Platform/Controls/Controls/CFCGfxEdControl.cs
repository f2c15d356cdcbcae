// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CFCGfxEdControl : PELTELOR.ElreVia.Controls.Controls.GfxEdControl
    {
        public System.Collections.Generic.IList<PELTELOR.ElreVia.Controls.Controls.GfxCell> SelectedCells { get; set; }

        public PELTELOR.ElreVia.Utilities.DanglingCellsArea DanglingCellsArea { get; set; }

        public System.Windows.Forms.Cursor Cursor { get; set; }

        public bool OppressRubberline { get; set; }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Controls.Controls.GfxCell> Cells { get; set; }

        public System.Drawing.Size CanvasSize { get; set; }

        public bool AutoUpdateCanvasSize { get; set; }

        public System.Drawing.Rectangle FilterRect { get; set; }

        public bool IsDisposed { get; set; }

        public event System.Windows.Forms.MouseEventHandler MouseWheel;

        public event System.EventHandler ZoomFactorChanged;

        public event System.Windows.Forms.ScrollEventHandler Scroll;

        public event System.EventHandler DoubleClick;

        public event System.Windows.Forms.PaintEventHandler PaintOverlay;

        public event System.EventHandler SizeChanged;

        public event System.Windows.Forms.DragEventHandler DragOver;

        public event System.Windows.Forms.DragEventHandler DragEnter;

        public object NeighborCellHandler { get; set; }

        public event System.Windows.Forms.DragEventHandler DragDrop;

        public event System.Windows.Forms.KeyPressEventHandler KeyPress;

        public event System.Windows.Forms.KeyEventHandler KeyDown;

        public event System.EventHandler MouseLeave;

        public event System.Windows.Forms.MouseEventHandler MouseMove;

        public event System.Windows.Forms.MouseEventHandler MouseUp;

        public event System.Windows.Forms.MouseEventHandler MouseDown;

        public event System.EventHandler SelectionChanged;

        public event System.Windows.Forms.PaintEventHandler AdditionalPaintBelow;

        public event System.Windows.Forms.PaintEventHandler AdditionalPaint;

        public System.Drawing.Font Font { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IVerticalScroll VerticalScroll { get; set; }

        public int Width { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IPadLockRectangles PadLockRectangles { get; set; }

        public object ClientRectangle { get; set; }

        public object Bounds { get; set; }

        public object Parent { get; set; }

        public bool Disposing { get; set; }

        public bool DuringMultiSelection { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IHorizontalScroll HorizontalScroll { get; set; }

        public bool IsHandleCreated { get; set; }

        public PELTELOR.ElreVia.Utilities.ICFCCell HoveredCell { get; set; }

        public int ZoomFactor { get; set; }

        public int Height { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IDisplayRectangle DisplayRectangle { get; set; }

        public System.Drawing.Size MinimumCanvasSize { get; set; }

        public void EnsureVisible(object next)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell GetSelectableBottomNeighborCell(PELTELOR.ElreVia.Controls.Controls.GfxCell current)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell GetSelectableRightNeighborCell(PELTELOR.ElreVia.Controls.Controls.GfxCell current)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell GetSelectableTopNeighborCell(PELTELOR.ElreVia.Controls.Controls.GfxCell current)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell GetSelectableLeftNeighborCell(PELTELOR.ElreVia.Controls.Controls.GfxCell current)
        {
            throw new System.NotImplementedException();
        }

        public bool SetDanglingCells(PELTELOR.ElreVia.Controls.Controls.GfxCell[] arg0, System.Drawing.Point empty)
        {
            throw new System.NotImplementedException();
        }

        public void DoDragDrop(object data, System.Windows.Forms.DragDropEffects arg1)
        {
            throw new System.NotImplementedException();
        }

        public void EraseRubberbandLine()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell GetCellAt(System.Drawing.Point ptCanvas)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Point PointToCanvas(System.Drawing.Point ptClient)
        {
            throw new System.NotImplementedException();
        }

        public void Repaint()
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Point PointToClient(System.Drawing.Point mousePosition)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Graphics CreateGraphics()
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Point PointToControl(System.Drawing.Point absLocation)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Rectangle RectangleToCanvas(object bounds)
        {
            throw new System.NotImplementedException();
        }

        public void Focus()
        {
            throw new System.NotImplementedException();
        }

        public void DeselectAll()
        {
            throw new System.NotImplementedException();
        }

        public bool ZoomControlsContain(System.Drawing.Point location)
        {
            throw new System.NotImplementedException();
        }

        public void EndMultiSelection()
        {
            throw new System.NotImplementedException();
        }

        public void BeginMultiSelection()
        {
            throw new System.NotImplementedException();
        }

        public void Invalidate()
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Rectangle RectangleToControl(System.Drawing.Rectangle newBox)
        {
            throw new System.NotImplementedException();
        }

        public void DrawRubberbandLine(System.Drawing.Point from, System.Drawing.Point to)
        {
            throw new System.NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new System.NotImplementedException();
        }
    }
}
