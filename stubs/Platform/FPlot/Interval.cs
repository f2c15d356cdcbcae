// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.FPlot
{
    public class Interval
    {
        public static Interval Identity()
        {
            throw new NotImplementedException();
        }

        public static Interval Union(Interval iYRange, Interval dRange)
        {
            throw new NotImplementedException();
        }

        public static bool Intersects(Interval iXrange, Interval arg1)
        {
            throw new NotImplementedException();
        }

        public Interval(object dTMin, object dYMax)
        {
        }
        public double Length { get; set; }

        public double Max { get; set; }

        public double Min { get; set; }

        public bool IsIdentity()
        {
            throw new NotImplementedException();
        }
    }
}
