// Stand-in for the platform's plot library: a closed interval of numbers; the identity (empty)
// interval is the neutral element of Union.
using System;

namespace PELTELOR.ElreVia.FPlot
{
    public class Interval
    {
        public static Interval Identity()
        {
            return new Interval(double.PositiveInfinity, double.NegativeInfinity);
        }

        public static Interval Union(Interval a, Interval b)
        {
            if (a.IsIdentity())
                return b;
            if (b.IsIdentity())
                return a;
            return new Interval(Math.Min(a.Min, b.Min), Math.Max(a.Max, b.Max));
        }

        public static bool Intersects(Interval a, Interval b)
        {
            return !a.IsIdentity() && !b.IsIdentity() && a.Min <= b.Max && b.Min <= a.Max;
        }

        public Interval(double dMin, double dMax)
        {
            Min = dMin;
            Max = dMax;
        }

        public double Length { get { return IsIdentity() ? 0.0 : Max - Min; } }

        public double Max { get; private set; }

        public double Min { get; private set; }

        public bool IsIdentity()
        {
            return Min > Max;
        }
    }
}
