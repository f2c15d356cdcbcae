// Stand-in for the platform's utilities: makes a pair.

namespace PELTELOR.ElreVia.Utilities
{
    public static class PairH
    {
        public static Pair<T1, T2> Create<T1, T2>(T1 first, T2 second)
        {
            return new Pair<T1, T2>(first, second);
        }
    }
}
