// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class FPlotControl : Control
    {
        public static void DrawVLine(Graphics g, int arg1, PlotAxis aT, Pen penSelected, ulong ts)
        {
            throw new NotImplementedException();
        }

        public FPlotControl()
        {
        }
        public event MouseEventHandler MouseUp;

        public event MouseEventHandler MouseMove;

        public event MouseEventHandler MouseDown;

        public event KeyEventHandler KeyUp;

        public event KeyEventHandler KeyDown;

        public event PaintEventHandler Paint;

        public string Name { get; set; }

        public bool MultiChannel { get; set; }

        public int NumDiagrams { get; set; }

        public PlotAxis XAxis { get; set; }

        public Proc0 Invalidate { get; set; }

        public bool MixedChannel { get; set; }

        public Cursor Cursor { get; set; }

        public int MinimumHeight { get; set; }

        public object Height { get; set; }

        public event MouseEventHandler MouseWheel;

        public bool TabStop { get; set; }

        public void DrawVLine(Graphics graphics, Pen m_penTriggerLine, double arg2)
        {
            throw new NotImplementedException();
        }

        public void SelectDiagram(int iNew)
        {
            throw new NotImplementedException();
        }

        public int GetSelectedDiagram()
        {
            throw new NotImplementedException();
        }

        public PlotAxis GetYAxis(int iYIdx)
        {
            throw new NotImplementedException();
        }

        public void ScaleAxes()
        {
            throw new NotImplementedException();
        }

        public PlotDiagram GetDiagram(int diagIndex)
        {
            throw new NotImplementedException();
        }

        public int GetDiagramAt(int x, int y)
        {
            throw new NotImplementedException();
        }

        public void SelectPlot(int iPlot)
        {
            throw new NotImplementedException();
        }

        public int GetSelectedPlot()
        {
            throw new NotImplementedException();
        }

        public int GetPlotAt(int x, int y)
        {
            throw new NotImplementedException();
        }

        public int AddDiagram(PlotAxisConfig yAxisConfig, PlotDiagramConfig plotDiagramConfig)
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        public void AddPlot(PlotConfig plotConfig, int iDiag)
        {
            throw new NotImplementedException();
        }

        public void SetCommonXAxisConfig(PlotAxisConfig tAxisConfig)
        {
            throw new NotImplementedException();
        }

        public void ChangeScaler(IAxisScaler m_scaler)
        {
            throw new NotImplementedException();
        }

        public void RemoveAllPlots()
        {
            throw new NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }

        public void SetLeftBorder(int arg0)
        {
            throw new NotImplementedException();
        }

        public void SetCommonYAxisConfig(PlotAxisConfig yAxisConfig)
        {
            throw new NotImplementedException();
        }

        public void SetCommonDiagramConfig(PlotDiagramConfig diagramConfig)
        {
            throw new NotImplementedException();
        }
    }
}
