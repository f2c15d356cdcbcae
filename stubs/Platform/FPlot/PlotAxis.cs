// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FPlot
{
    public class PlotAxis
    {
        public PlotAxis(PELTELOR.ElreVia.FPlot.PlotAxisConfig tAxisConfig, PELTELOR.ElreVia.Utilities.Vector2 v2, double nWidth, PELTELOR.ElreVia.Utilities.IDisplayDriver driver)
        {
        }
        public PELTELOR.ElreVia.FPlot.IConfig Config { get; set; }

        public PELTELOR.ElreVia.Composer.IPos Pos { get; set; }

        public PELTELOR.ElreVia.FPlot.PlotAxisConfig.EType Type { get; set; }

        public int Length { get; set; }

        public PELTELOR.ElreVia.FPlot.IAxisToGlobal AxisToGlobal(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetUseTickMarkFixedDistance(bool useTickMarks)
        {
            throw new System.NotImplementedException();
        }

        public void SetRange(PELTELOR.ElreVia.FPlot.Interval iXrange)
        {
            throw new System.NotImplementedException();
        }

        public double GlobalToAxis(PELTELOR.ElreVia.Utilities.Vector2 vGlobal)
        {
            throw new System.NotImplementedException();
        }
    }
}
