// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class PlotSheet
    {
        public PlotSheet(PELTELOR.ElreVia.Utilities.Vector2 arg0, PELTELOR.ElreVia.FPlot.IAxisScaler fs, PELTELOR.ElreVia.Utilities.IDisplayDriver driver, bool arg3)
        {
        }
        public void Draw(PELTELOR.ElreVia.Utilities.IDrawContext dc)
        {
            throw new System.NotImplementedException();
        }

        public void ScaleAxes()
        {
            throw new System.NotImplementedException();
        }

        public void AddDiagram(PELTELOR.ElreVia.FPlot.PlotDiagram pd)
        {
            throw new System.NotImplementedException();
        }

        public void AddAxis(PELTELOR.ElreVia.FPlot.PlotAxis aV)
        {
            throw new System.NotImplementedException();
        }
    }
}
