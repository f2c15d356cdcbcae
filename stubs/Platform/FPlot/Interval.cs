// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FPlot
{
    public class Interval
    {
        public static PELTELOR.ElreVia.FPlot.Interval Identity()
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.FPlot.Interval Union(PELTELOR.ElreVia.FPlot.Interval iYRange, PELTELOR.ElreVia.FPlot.Interval dRange)
        {
            throw new System.NotImplementedException();
        }

        public static bool Intersects(PELTELOR.ElreVia.FPlot.Interval iXrange, PELTELOR.ElreVia.FPlot.Interval arg1)
        {
            throw new System.NotImplementedException();
        }

        public Interval(object dTMin, object dYMax)
        {
        }
        public double Length { get; set; }

        public double Max { get; set; }

        public double Min { get; set; }

        public bool IsIdentity()
        {
            throw new System.NotImplementedException();
        }
    }
}
