// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Utilities
{
    public class PlotSheet : IDisposable
    {
        public PlotSheet(Vector2 arg0, IAxisScaler fs, IDisplayDriver driver, bool arg3)
        {
        }
        public void Dispose()
        {
        }

        public void Draw(IDrawContext dc)
        {
            throw new NotImplementedException();
        }

        public void ScaleAxes()
        {
            throw new NotImplementedException();
        }

        public void AddDiagram(PlotDiagram pd)
        {
            throw new NotImplementedException();
        }

        public void AddAxis(PlotAxis aV)
        {
            throw new NotImplementedException();
        }
    }
}
