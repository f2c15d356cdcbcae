// Stand-in for the platform's graphical editor control library: the canvas of the CFC editor, with
// the cells that hang while they are dragged, a rubber band line, padlocks of locked connections
// and the cell under the mouse.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CFCGfxEdControl : GfxEdControl
    {
        private readonly Dictionary<long, Rectangle> _padLockRectangles = new Dictionary<long, Rectangle>();
        private GfxCell[] _danglingCells;
        private Point? _rubberFrom;
        private Point _rubberTo;

        public DanglingCellsArea DanglingCellsArea { get; set; }

        public bool OppressRubberline { get; set; }

        /// <summary>The padlock areas of the locked connections' pins, by pin id.</summary>
        public IDictionary<long, Rectangle> PadLockRectangles
        {
            get { return _padLockRectangles; }
        }

        public ICFCCell HoveredCell { get; set; }

        /// <summary>
        /// Hangs cells at an offset (null drops them); false when they do not fit the dangling area.
        /// </summary>
        public bool SetDanglingCells(GfxCell[] cells, Point offset)
        {
            if (cells != null && DanglingCellsArea != null)
            {
                foreach (GfxCell cell in cells)
                {
                    Rectangle r = cell.AbsoluteBounds;
                    r.Offset(offset);
                    if (!DanglingCellsArea.Rectangle.Contains(r))
                        return false;
                }
            }
            _danglingCells = cells;
            Invalidate();
            return true;
        }

        public void DrawRubberbandLine(Point from, Point to)
        {
            if (OppressRubberline)
                return;
            _rubberFrom = from;
            _rubberTo = to;
            Invalidate();
        }

        public void EraseRubberbandLine()
        {
            _rubberFrom = null;
            Invalidate();
        }

        /// <summary>This canvas shows no zoom controls of its own.</summary>
        public bool ZoomControlsContain(Point location)
        {
            return false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_rubberFrom.HasValue)
                e.Graphics.DrawLine(Pens.Black, PointToControl(_rubberFrom.Value), PointToControl(_rubberTo));
        }
    }
}
