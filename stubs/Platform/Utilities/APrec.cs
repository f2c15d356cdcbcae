// Stand-in for the platform's utilities: operations on the arbitrary precision numbers.
namespace PELTELOR.ElreVia.Utilities
{
    public static class APrec
    {
        /// <summary>The greatest whole number not above r.</summary>
        public static Rational Floor(Rational r)
        {
            return r.Floor();
        }
    }
}
