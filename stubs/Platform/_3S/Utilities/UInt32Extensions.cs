// Stand-in for the platform's utility extensions of an unsigned word: a bit or a bit field of it.
namespace _3S.Utilities
{
    public static class UInt32Extensions
    {
        public static uint GetBit(this uint uiValue, int nBitPos)
        {
            return (uiValue >> nBitPos) & 1;
        }

        /// <summary>The nCount bits from nBitPos on, as the low bits of the result.</summary>
        public static uint GetBits(this uint uiValue, int nBitPos, int nCount)
        {
            return nCount >= 32 ? uiValue >> nBitPos : (uiValue >> nBitPos) & ((1u << nCount) - 1);
        }
    }
}
