// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotAxis : IDisposable
    {
        public PlotAxis(PlotAxisConfig tAxisConfig, Vector2 v2, double nWidth, IDisplayDriver driver)
        {
        }
        public IConfig Config { get; set; }

        public Vector2 Pos { get; set; }

        public PlotAxisConfig.EType Type { get; set; }

        public int Length { get; set; }

        public void Dispose()
        {
        }

        public IAxisToGlobal AxisToGlobal(double arg0)
        {
            throw new NotImplementedException();
        }

        public void SetUseTickMarkFixedDistance(bool useTickMarks)
        {
            throw new NotImplementedException();
        }

        public void SetRange(Interval iXrange)
        {
            throw new NotImplementedException();
        }

        public double GlobalToAxis(Vector2 vGlobal)
        {
            throw new NotImplementedException();
        }
    }
}
