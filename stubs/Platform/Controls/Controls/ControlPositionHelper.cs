// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ControlPositionHelper
    {
        public static PELTELOR.ElreVia.Controls.Controls.ITreePosition TreePosition { get; set; }

        public static void SplitPosition(long lPositionOffset, out int iPosition, out int iLength)
        {
            throw new System.NotImplementedException();
        }

        public static long CombinePosition(int iPosition, int iLength)
        {
            throw new System.NotImplementedException();
        }
    }
}
