// Stand-in for the platform's graphical editor control library: a scrollable canvas that shows
// cells, zoomed by a factor, with a selection of cells and a focused cell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxEdControl : ScrollableControl
    {
        private readonly GfxCellCollection _cells;
        private float _zoomFactor = 1f;
        private Size _canvasSize;
        private int _updateCount;

        public GfxEdControl()
        {
            _cells = new GfxCellCollection(this);
            DoubleBuffered = true;
        }

        public GfxCellCollection Cells
        {
            get { return _cells; }
        }

        /// <summary>The cells marked selected, at any depth, in the order of the canvas.</summary>
        public IList<GfxCell> SelectedCells
        {
            get { return AllCells(_cells).Where(c => c.Selected).ToList(); }
        }

        static IEnumerable<GfxCell> AllCells(IEnumerable<GfxCell> cells)
        {
            return cells.SelectMany(c => new[] { c }.Concat(AllCells(c.Cells)));
        }

        public GfxCell FocusedCell { get; set; }

        public NeighborCellHandler NeighborCellHandler { get; set; }

        public float ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                if (_zoomFactor == value)
                    return;
                _zoomFactor = value;
                if (ZoomFactorChanged != null)
                    ZoomFactorChanged(this, EventArgs.Empty);
                Invalidate();
            }
        }

        public event EventHandler ZoomFactorChanged;

        public event EventHandler SelectionChanged;

        public event PaintEventHandler AdditionalPaint;

        public event PaintEventHandler AdditionalPaintBelow;

        public event PaintEventHandler PaintOverlay;

        public Size CanvasSize
        {
            get { return _canvasSize; }
            set
            {
                _canvasSize = new Size(Math.Max(value.Width, MinimumCanvasSize.Width), Math.Max(value.Height, MinimumCanvasSize.Height));
                AutoScrollMinSize = new Size((int)(_canvasSize.Width * _zoomFactor), (int)(_canvasSize.Height * _zoomFactor));
            }
        }

        public Size MinimumCanvasSize { get; set; }

        public bool AutoUpdateCanvasSize { get; set; }

        /// <summary>Where set, only the cells within it are shown.</summary>
        public Rectangle? FilterRect { get; set; }

        public bool DuringMultiSelection { get; private set; }

        public void BeginMultiSelection() { DuringMultiSelection = true; }

        public void EndMultiSelection()
        {
            DuringMultiSelection = false;
            OnSelectionChanged();
        }

        public void BeginUpdate() { _updateCount++; }

        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0)
                Invalidate();
        }

        public void Select(GfxCell cell)
        {
            if (cell != null && !cell.Selected)
            {
                cell.Selected = true;
                OnSelectionChanged();
            }
        }

        public void DeselectAll()
        {
            foreach (GfxCell cell in SelectedCells)
                cell.Selected = false;
            OnSelectionChanged();
        }

        protected void OnSelectionChanged()
        {
            if (!DuringMultiSelection && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>The topmost visible cell (or sub-cell) at a point of the canvas, or null.</summary>
        public GfxCell GetCellAt(Point ptCanvas)
        {
            for (int i = _cells.Count - 1; i >= 0; i--)
            {
                GfxCell cell = _cells[i];
                if (cell.Visible && cell.Bounds.Contains(ptCanvas))
                {
                    Point pt = new Point(ptCanvas.X - cell.Left, ptCanvas.Y - cell.Top);
                    GfxCell child = cell.GetChildAt(pt);
                    while (child != null)
                    {
                        cell = child;
                        pt.Offset(-child.Left, -child.Top);
                        child = cell.GetChildAt(pt);
                    }
                    return cell;
                }
            }
            return null;
        }

        public Point PointToCanvas(Point ptClient)
        {
            return new Point((int)((ptClient.X - AutoScrollPosition.X) / _zoomFactor), (int)((ptClient.Y - AutoScrollPosition.Y) / _zoomFactor));
        }

        public Point PointToControl(Point ptCanvas)
        {
            return new Point((int)(ptCanvas.X * _zoomFactor) + AutoScrollPosition.X, (int)(ptCanvas.Y * _zoomFactor) + AutoScrollPosition.Y);
        }

        public Rectangle RectangleToCanvas(Rectangle rectClient)
        {
            Point pt = PointToCanvas(rectClient.Location);
            return new Rectangle(pt, new Size((int)(rectClient.Width / _zoomFactor), (int)(rectClient.Height / _zoomFactor)));
        }

        public Rectangle RectangleToControl(Rectangle rectCanvas)
        {
            Point pt = PointToControl(rectCanvas.Location);
            return new Rectangle(pt, new Size((int)(rectCanvas.Width * _zoomFactor), (int)(rectCanvas.Height * _zoomFactor)));
        }

        public void EnsureVisible(Rectangle rectCanvas)
        {
            Rectangle visible = RectangleToCanvas(ClientRectangle);
            if (visible.Contains(rectCanvas))
                return;
            AutoScrollPosition = new Point((int)(Math.Max(0, rectCanvas.X) * _zoomFactor), (int)(Math.Max(0, rectCanvas.Y) * _zoomFactor));
        }

        public void EnsureVisible(GfxCell cell)
        {
            if (cell != null)
                EnsureVisible(cell.AbsoluteBounds);
        }

        public void EnsureVisible(GfxCell[] cells)
        {
            if (cells == null || cells.Length == 0)
                return;
            Rectangle rect = cells[0].AbsoluteBounds;
            foreach (GfxCell cell in cells)
                rect = Rectangle.Union(rect, cell.AbsoluteBounds);
            EnsureVisible(rect);
        }

        public GfxCell GetSelectableLeftNeighborCell(GfxCell current) { return GetNeighbor(current, GfxDirection.Left); }

        public GfxCell GetSelectableRightNeighborCell(GfxCell current) { return GetNeighbor(current, GfxDirection.Right); }

        public GfxCell GetSelectableTopNeighborCell(GfxCell current) { return GetNeighbor(current, GfxDirection.Up); }

        public GfxCell GetSelectableBottomNeighborCell(GfxCell current) { return GetNeighbor(current, GfxDirection.Down); }

        /// <summary>
        /// The neighbour that the handler names, else the nearest selectable cell of the control in
        /// that direction.
        /// </summary>
        private GfxCell GetNeighbor(GfxCell current, GfxDirection direction)
        {
            if (current == null)
                return null;
            if (NeighborCellHandler != null)
            {
                GfxCell next = NeighborCellHandler(current, direction, false);
                if (next != null)
                    return next;
            }
            Rectangle from = current.AbsoluteBounds;
            Func<Rectangle, bool> inDirection;
            switch (direction)
            {
                case GfxDirection.Left: inDirection = r => r.Right <= from.Left; break;
                case GfxDirection.Right: inDirection = r => r.Left >= from.Right; break;
                case GfxDirection.Up: inDirection = r => r.Bottom <= from.Top; break;
                default: inDirection = r => r.Top >= from.Bottom; break;
            }
            return _cells.Where(c => c != current && c.Visible && c.UserCanSelect && inDirection(c.AbsoluteBounds))
                .OrderBy(c => Math.Abs(c.Left - from.Left) + Math.Abs(c.Top - from.Top))
                .FirstOrDefault();
        }

        /// <summary>Draws the canvas, cells and the additional layers on a graphics.</summary>
        public void Print(PaintEventArgs pe)
        {
            PaintCanvas(pe);
        }

        public void Repaint()
        {
            Invalidate();
            Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_updateCount > 0)
                return;
            var state = e.Graphics.Save();
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            e.Graphics.ScaleTransform(_zoomFactor, _zoomFactor);
            PaintCanvas(e);
            e.Graphics.Restore(state);
            if (PaintOverlay != null)
                PaintOverlay(this, e);
        }

        private void PaintCanvas(PaintEventArgs e)
        {
            if (AdditionalPaintBelow != null)
                AdditionalPaintBelow(this, e);
            foreach (GfxCell cell in _cells)
                cell.Paint(e);
            if (AdditionalPaint != null)
                AdditionalPaint(this, e);
        }
    }
}
