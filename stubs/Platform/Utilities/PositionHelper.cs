// Stand-in for the platform (declared from what its callers use): a position holds a position id
// (a line id) in its low 48 bits and an offset within that line in its high 16 bits, so a position
// with offset 0 is the id itself.
namespace PELTELOR.ElreVia.Utilities
{
    public class PositionHelper
    {
        const long IdMask = 0x0000FFFFFFFFFFFFL;

        public static long CombinePosition(long positionId, int positionOffset)
        {
            return (positionId & IdMask) | ((long)(ushort)positionOffset << 48);
        }

        public static void SplitPosition(long position, out long positionId, out short positionOffset)
        {
            positionId = position & IdMask;
            positionOffset = (short)(position >> 48);
        }
    }
}
