// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class PositionHelper
    {
        public static long CombinePosition(long positionId, int positionOffset)
        {
            throw new NotImplementedException();
        }

        public static void SplitPosition(long position, out long positionId, out short positionOffset)
        {
            throw new NotImplementedException();
        }
    }
}
