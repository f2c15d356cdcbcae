// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class Rational
    {
        public Rational(int i)
        {
        }

        public Rational(PELTELOR.ElreVia.Core.Int nominator, PELTELOR.ElreVia.Core.Int denominator)
        {
        }
        public object Denumerator { get; set; }

        public object Numerator { get; set; }

        public int CompareTo(PELTELOR.ElreVia.Utilities.Rational rIndex2)
        {
            throw new System.NotImplementedException();
        }
    }
}
