// Stand-in for the platform's Utilities bit helper: bit fields of instruction words, halves of words,
// byte order swaps and range checks.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class BitHelper
    {
        public static ushort HiWord(uint ui)
        {
            return (ushort)(ui >> 16);
        }

        public static ushort LoWord(uint ui)
        {
            return (ushort)ui;
        }

        public static int LoByte(ushort us)
        {
            return us & 0xFF;
        }

        public static int HiByte(ushort us)
        {
            return us >> 8;
        }

        /// <summary>A word of the low and the high half.</summary>
        public static uint MakeLong(ushort usLow, ushort usHigh)
        {
            return ((uint)usHigh << 16) | usLow;
        }

        /// <summary>Reverses the byte order.</summary>
        public static void Swap(ref uint ui)
        {
            ui = (ui >> 24) | ((ui >> 8) & 0xFF00) | ((ui << 8) & 0xFF0000) | (ui << 24);
        }

        public static void Swap(ref ushort us)
        {
            us = (ushort)((us >> 8) | (us << 8));
        }

        public static void Swap(ref int n)
        {
            uint ui = (uint)n;
            Swap(ref ui);
            n = (int)ui;
        }

        /// <summary>Sets the nCount bits from nBitPos on to the low bits of the value.</summary>
        public static void SetBits(ref uint uiWord, int nBitPos, int nCount, uint uiValue)
        {
            uint uiMask = nCount >= 32 ? uint.MaxValue : ((1u << nCount) - 1);
            uiWord = (uiWord & ~(uiMask << nBitPos)) | ((uiValue & uiMask) << nBitPos);
        }

        public static void SetBits(ref uint uiWord, int nBitPos, int nCount, int nValue)
        {
            SetBits(ref uiWord, nBitPos, nCount, (uint)nValue);
        }

        public static uint GetBits(uint uiWord, int nBitPos, int nCount)
        {
            uint uiMask = nCount >= 32 ? uint.MaxValue : ((1u << nCount) - 1);
            return (uiWord >> nBitPos) & uiMask;
        }

        public static void SetBit(ref uint uiWord, int nBitPos, bool bSet)
        {
            if (bSet)
                uiWord |= 1u << nBitPos;
            else
                uiWord &= ~(1u << nBitPos);
        }

        public static object GetBit(object val, int m_nBitOffset)
        {
            throw new NotImplementedException();
        }

        /// <summary>True when the value fits into a signed field of nBits bits.</summary>
        public static bool FitsInSigned(int nValue, int nBits)
        {
            long lLimit = 1L << (nBits - 1);
            return nValue >= -lLimit && nValue < lLimit;
        }

        /// <summary>The same for a word read as a signed 32-bit value (0xFFFFFFFC is -4).</summary>
        public static bool FitsInSigned(uint uiValue, int nBits)
        {
            return FitsInSigned((int)uiValue, nBits);
        }
    }
}
