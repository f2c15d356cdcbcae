// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ControlPositionHelper
    {
        public static ITreePosition TreePosition { get; set; }

        public static void SplitPosition(long lPositionOffset, out int iPosition, out int iLength)
        {
            throw new NotImplementedException();
        }

        public static long CombinePosition(int iPosition, int iLength)
        {
            throw new NotImplementedException();
        }
    }
}
