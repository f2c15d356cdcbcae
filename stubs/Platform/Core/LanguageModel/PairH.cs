// Stand-in for the platform's utilities: makes a pair.
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PairH
    {
        public static Pair<T1, T2> Create<T1, T2>(T1 first, T2 second)
        {
            return new Pair<T1, T2>(first, second);
        }
    }
}
