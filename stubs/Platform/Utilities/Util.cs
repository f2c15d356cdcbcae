// Stand-in for the platform's utilities: CyclicEnum repeats the given values without end.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public static class Util
    {
        public static IEnumerable<uint> CyclicEnum(params uint[] values)
        {
            if (values.Length == 0)
                yield break;
            while (true)
                foreach (uint value in values)
                    yield return value;
        }
    }
}
