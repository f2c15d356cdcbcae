// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public class Rational
    {
        public Rational(int i)
        {
        }

        public Rational(Int nominator, Int denominator)
        {
        }
        public object Denumerator { get; set; }

        public object Numerator { get; set; }

        public int CompareTo(Rational rIndex2)
        {
            throw new NotImplementedException();
        }
    }
}
