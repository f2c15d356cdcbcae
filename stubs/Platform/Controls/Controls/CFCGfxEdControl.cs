// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CFCGfxEdControl : GfxEdControl
    {
        public IList<GfxCell> SelectedCells { get; set; }

        public DanglingCellsArea DanglingCellsArea { get; set; }

        public Cursor Cursor { get; set; }

        public bool OppressRubberline { get; set; }

        public IList<GfxCell> Cells { get; set; }

        public Size CanvasSize { get; set; }

        public bool AutoUpdateCanvasSize { get; set; }

        public Rectangle FilterRect { get; set; }

        public bool IsDisposed { get; set; }

        public event MouseEventHandler MouseWheel;

        public event EventHandler ZoomFactorChanged;

        public event ScrollEventHandler Scroll;

        public event EventHandler DoubleClick;

        public event PaintEventHandler PaintOverlay;

        public event EventHandler SizeChanged;

        public event DragEventHandler DragOver;

        public event DragEventHandler DragEnter;

        public object NeighborCellHandler { get; set; }

        public event DragEventHandler DragDrop;

        public event KeyPressEventHandler KeyPress;

        public event KeyEventHandler KeyDown;

        public event EventHandler MouseLeave;

        public event MouseEventHandler MouseMove;

        public event MouseEventHandler MouseUp;

        public event MouseEventHandler MouseDown;

        public event EventHandler SelectionChanged;

        public event PaintEventHandler AdditionalPaintBelow;

        public event PaintEventHandler AdditionalPaint;

        public Font Font { get; set; }

        public IVerticalScroll VerticalScroll { get; set; }

        public int Width { get; set; }

        public IPadLockRectangles PadLockRectangles { get; set; }

        public object ClientRectangle { get; set; }

        public object Bounds { get; set; }

        public object Parent { get; set; }

        public bool Disposing { get; set; }

        public bool DuringMultiSelection { get; set; }

        public IHorizontalScroll HorizontalScroll { get; set; }

        public bool IsHandleCreated { get; set; }

        public ICFCCell HoveredCell { get; set; }

        public int ZoomFactor { get; set; }

        public int Height { get; set; }

        public IDisplayRectangle DisplayRectangle { get; set; }

        public Size MinimumCanvasSize { get; set; }

        public void EnsureVisible(object next)
        {
            throw new NotImplementedException();
        }

        public GfxCell GetSelectableBottomNeighborCell(GfxCell current)
        {
            throw new NotImplementedException();
        }

        public GfxCell GetSelectableRightNeighborCell(GfxCell current)
        {
            throw new NotImplementedException();
        }

        public GfxCell GetSelectableTopNeighborCell(GfxCell current)
        {
            throw new NotImplementedException();
        }

        public GfxCell GetSelectableLeftNeighborCell(GfxCell current)
        {
            throw new NotImplementedException();
        }

        public bool SetDanglingCells(GfxCell[] arg0, Point empty)
        {
            throw new NotImplementedException();
        }

        public void DoDragDrop(object data, DragDropEffects arg1)
        {
            throw new NotImplementedException();
        }

        public void EraseRubberbandLine()
        {
            throw new NotImplementedException();
        }

        public GfxCell GetCellAt(Point ptCanvas)
        {
            throw new NotImplementedException();
        }

        public Point PointToCanvas(Point ptClient)
        {
            throw new NotImplementedException();
        }

        public void Repaint()
        {
            throw new NotImplementedException();
        }

        public Point PointToClient(Point mousePosition)
        {
            throw new NotImplementedException();
        }

        public Graphics CreateGraphics()
        {
            throw new NotImplementedException();
        }

        public Point PointToControl(Point absLocation)
        {
            throw new NotImplementedException();
        }

        public Rectangle RectangleToCanvas(object bounds)
        {
            throw new NotImplementedException();
        }

        public void Focus()
        {
            throw new NotImplementedException();
        }

        public void DeselectAll()
        {
            throw new NotImplementedException();
        }

        public bool ZoomControlsContain(Point location)
        {
            throw new NotImplementedException();
        }

        public void EndMultiSelection()
        {
            throw new NotImplementedException();
        }

        public void BeginMultiSelection()
        {
            throw new NotImplementedException();
        }

        public void Invalidate()
        {
            throw new NotImplementedException();
        }

        public Rectangle RectangleToControl(Rectangle newBox)
        {
            throw new NotImplementedException();
        }

        public void DrawRubberbandLine(Point from, Point to)
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }
    }
}
