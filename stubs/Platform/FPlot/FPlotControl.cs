// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FPlot
{
    public class FPlotControl : System.Windows.Forms.Control
    {
        public static void DrawVLine(System.Drawing.Graphics g, int arg1, PELTELOR.ElreVia.FPlot.PlotAxis aT, System.Drawing.Pen penSelected, ulong ts)
        {
            throw new System.NotImplementedException();
        }

        public FPlotControl()
        {
        }
        public event System.Windows.Forms.MouseEventHandler MouseUp;

        public event System.Windows.Forms.MouseEventHandler MouseMove;

        public event System.Windows.Forms.MouseEventHandler MouseDown;

        public event System.Windows.Forms.KeyEventHandler KeyUp;

        public event System.Windows.Forms.KeyEventHandler KeyDown;

        public event System.Windows.Forms.PaintEventHandler Paint;

        public string Name { get; set; }

        public bool MultiChannel { get; set; }

        public int NumDiagrams { get; set; }

        public PELTELOR.ElreVia.FPlot.PlotAxis XAxis { get; set; }

        public PELTELOR.ElreVia.Utilities.Proc0 Invalidate { get; set; }

        public bool MixedChannel { get; set; }

        public System.Windows.Forms.Cursor Cursor { get; set; }

        public object MinimumHeight { get; set; }

        public object Height { get; set; }

        public event System.Windows.Forms.MouseEventHandler MouseWheel;

        public bool TabStop { get; set; }

        public static void DrawVLine(System.Drawing.Graphics graphics, System.Drawing.Pen m_penTriggerLine, double arg2)
        {
            throw new System.NotImplementedException();
        }

        public void SelectDiagram(int iNew)
        {
            throw new System.NotImplementedException();
        }

        public int GetSelectedDiagram()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.FPlot.PlotAxis GetYAxis(int iYIdx)
        {
            throw new System.NotImplementedException();
        }

        public void ScaleAxes()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.FPlot.PlotDiagram GetDiagram(int diagIndex)
        {
            throw new System.NotImplementedException();
        }

        public int GetDiagramAt(int x, int y)
        {
            throw new System.NotImplementedException();
        }

        public void SelectPlot(int iPlot)
        {
            throw new System.NotImplementedException();
        }

        public int GetSelectedPlot()
        {
            throw new System.NotImplementedException();
        }

        public int GetPlotAt(int x, int y)
        {
            throw new System.NotImplementedException();
        }

        public int AddDiagram(PELTELOR.ElreVia.FPlot.PlotAxisConfig yAxisConfig, PELTELOR.ElreVia.FPlot.PlotDiagramConfig plotDiagramConfig)
        {
            throw new System.NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void AddPlot(PELTELOR.ElreVia.Utilities.PlotConfig plotConfig, int iDiag)
        {
            throw new System.NotImplementedException();
        }

        public void SetCommonXAxisConfig(PELTELOR.ElreVia.FPlot.PlotAxisConfig tAxisConfig)
        {
            throw new System.NotImplementedException();
        }

        public void ChangeScaler(PELTELOR.ElreVia.FPlot.IAxisScaler m_scaler)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAllPlots()
        {
            throw new System.NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void SetLeftBorder(int arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetCommonYAxisConfig(PELTELOR.ElreVia.FPlot.PlotAxisConfig yAxisConfig)
        {
            throw new System.NotImplementedException();
        }

        public void SetCommonDiagramConfig(PELTELOR.ElreVia.FPlot.PlotDiagramConfig diagramConfig)
        {
            throw new System.NotImplementedException();
        }
    }
}
