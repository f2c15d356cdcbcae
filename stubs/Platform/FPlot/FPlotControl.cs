// Stand-in for the platform's plot library: a control that shows diagrams one below the other, all
// on the common time axis; each diagram has its value axis and plots. The scaler sets the ranges;
// the plots are drawn as lines in their pen's color.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class FPlotControl : Control
    {
        private const int DIAGRAM_MIN_HEIGHT = 40;
        private const int BORDER = 10;
        private readonly List<PlotDiagram> _diagrams = new List<PlotDiagram>();
        private IAxisScaler _scaler;
        private int _iLeftBorder;
        private int _iSelDiagram = -1;
        private int _iSelPlot = -1;
        private int _nUpdates;

        /// <summary>Draws a vertical line at the value of the time axis over the height (the whole clip when 0).</summary>
        public static void DrawVLine(Graphics g, int nHeight, PlotAxis aT, Pen pen, ulong ulValue)
        {
            float x = (float)aT.AxisToGlobal(ulValue).x;
            float fHeight = nHeight > 0 ? nHeight : g.VisibleClipBounds.Bottom;
            g.DrawLine(pen, x, 0, x, fHeight);
        }

        public FPlotControl()
        {
            XAxis = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.T), new Vector2(), 0, null);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public bool MultiChannel { get; set; }

        public bool MixedChannel { get; set; }

        public int NumDiagrams { get { return _diagrams.Count; } }

        public PlotAxis XAxis { get; private set; }

        public int MinimumHeight { get { return Math.Max(1, _diagrams.Count) * DIAGRAM_MIN_HEIGHT + 2 * BORDER; } }

        public void DrawVLine(Graphics graphics, Pen pen, double dValue)
        {
            float x = (float)XAxis.AxisToGlobal(dValue).x;
            graphics.DrawLine(pen, x, 0, x, Height);
        }

        public void SelectDiagram(int iDiag)
        {
            _iSelDiagram = iDiag >= 0 && iDiag < _diagrams.Count ? iDiag : -1;
            Invalidate();
        }

        public int GetSelectedDiagram()
        {
            return _iSelDiagram;
        }

        public PlotAxis GetYAxis(int iDiag)
        {
            return _diagrams[iDiag].AxisY;
        }

        public PlotDiagram GetDiagram(int iDiag)
        {
            return _diagrams[iDiag];
        }

        /// <summary>The diagram whose row holds the point, else -1.</summary>
        public int GetDiagramAt(int x, int y)
        {
            for (int i = 0; i < _diagrams.Count; i++)
                if (RowOf(i).Contains(x, y))
                    return i;
            return -1;
        }

        /// <summary>The plot of the selected diagram drawn nearest to the point (within a few pixels), else -1.</summary>
        public int GetPlotAt(int x, int y)
        {
            int iDiag = GetDiagramAt(x, y);
            if (iDiag < 0)
                return -1;
            PlotDiagram diag = _diagrams[iDiag];
            int iBest = -1;
            double dBest = 4.0;
            for (int i = 0; i < diag.PlotList.Count; i++)
                foreach (PointF pt in Points(diag, diag.PlotList[i]))
                {
                    double d = Math.Abs(pt.X - x) + Math.Abs(pt.Y - y);
                    if (d < dBest)
                    {
                        dBest = d;
                        iBest = i;
                    }
                }
            return iBest;
        }

        public void SelectPlot(int iPlot)
        {
            _iSelPlot = iPlot;
            Invalidate();
        }

        public int GetSelectedPlot()
        {
            return _iSelPlot;
        }

        public int AddDiagram(PlotAxisConfig yAxisConfig, PlotDiagramConfig plotDiagramConfig)
        {
            _diagrams.Add(new PlotDiagram(plotDiagramConfig, XAxis, new PlotAxis(yAxisConfig, new Vector2(), 0, null), null, true));
            LayoutAxes();
            return _diagrams.Count - 1;
        }

        public void AddPlot(PlotConfig plotConfig, int iDiag)
        {
            _diagrams[iDiag].AddPlot(plotConfig);
        }

        public void RemoveAllPlots()
        {
            _diagrams.Clear();
            _iSelPlot = -1;
        }

        public void SetCommonXAxisConfig(PlotAxisConfig tAxisConfig)
        {
            XAxis.ConfigOfAxis = tAxisConfig;
        }

        public void SetCommonYAxisConfig(PlotAxisConfig yAxisConfig)
        {
            foreach (PlotDiagram diag in _diagrams)
                diag.AxisY.ConfigOfAxis = yAxisConfig;
        }

        public void SetCommonDiagramConfig(PlotDiagramConfig diagramConfig)
        {
            for (int i = 0; i < _diagrams.Count; i++)
            {
                PlotDiagram old = _diagrams[i];
                var diag = new PlotDiagram(diagramConfig, XAxis, old.AxisY, null, true);
                foreach (Plot plot in old.PlotList)
                    diag.PlotList.Add(plot);
                _diagrams[i] = diag;
            }
        }

        public void ChangeScaler(IAxisScaler scaler)
        {
            _scaler = scaler;
        }

        public void SetLeftBorder(int iLeftBorder)
        {
            _iLeftBorder = iLeftBorder;
        }

        public void BeginUpdate()
        {
            _nUpdates++;
        }

        public void EndUpdate()
        {
            if (_nUpdates > 0 && --_nUpdates == 0)
                ScaleAxes();
        }

        /// <summary>Places the axes in the control and lets the scaler set their ranges.</summary>
        public void ScaleAxes()
        {
            LayoutAxes();
            if (_scaler != null)
                _scaler.SetAxisRanges(new[] { XAxis }.Concat(_diagrams.Select(d => d.AxisY)).ToList(), _diagrams);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutAxes();
        }

        private Rectangle RowOf(int iDiag)
        {
            int nRow = Math.Max(1, (ClientSize.Height - 2 * BORDER) / Math.Max(1, _diagrams.Count));
            return new Rectangle(_iLeftBorder, BORDER + iDiag * nRow, Math.Max(1, ClientSize.Width - _iLeftBorder - BORDER), nRow);
        }

        private void LayoutAxes()
        {
            Rectangle all = new Rectangle(_iLeftBorder, BORDER, Math.Max(1, ClientSize.Width - _iLeftBorder - BORDER), Math.Max(1, ClientSize.Height - 2 * BORDER));
            XAxis.Pos = new Vector2(all.Left, all.Bottom);
            XAxis.Length = all.Width;
            for (int i = 0; i < _diagrams.Count; i++)
            {
                Rectangle row = RowOf(i);
                _diagrams[i].AxisY.Pos = new Vector2(row.Left, row.Bottom);
                _diagrams[i].AxisY.Length = row.Height;
            }
        }

        private static IEnumerable<PointF> Points(PlotDiagram diag, Plot plot)
        {
            var data = plot.PlotConfig.Data;
            for (int i = 0; i < data.Count; i++)
            {
                Vector2 v = data.Get(i);
                yield return new PointF((float)diag.AxisT.AxisToGlobal(v.x).x, (float)diag.AxisY.AxisToGlobal(v.y).y);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            for (int i = 0; i < _diagrams.Count; i++)
            {
                PlotDiagram diag = _diagrams[i];
                Color bg = diag.Config == null ? BackColor : i == _iSelDiagram ? diag.Config.BgColorSel : diag.Config.BgColor;
                using (Brush brush = new SolidBrush(bg))
                    e.Graphics.FillRectangle(brush, RowOf(i));
                foreach (Plot plot in diag.PlotList)
                {
                    PointF[] pts = Points(diag, plot).ToArray();
                    if (pts.Length > 1)
                        using (Pen pen = new Pen(plot.PlotConfig.Pen == null ? ForeColor : plot.PlotConfig.Pen.Color))
                            e.Graphics.DrawLines(pen, pts);
                }
            }
            base.OnPaint(e);
        }
    }
}
