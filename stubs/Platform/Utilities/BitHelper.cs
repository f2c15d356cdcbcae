// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class BitHelper
    {
        public static ushort HiWord(uint arg0)
        {
            throw new NotImplementedException();
        }

        public static ushort LoWord(uint arg0)
        {
            throw new NotImplementedException();
        }

        public static int LoByte(ushort usAddressLow)
        {
            throw new NotImplementedException();
        }

        public static int HiByte(ushort usAddressLow)
        {
            throw new NotImplementedException();
        }

        public static void Swap(ref int ustype)
        {
            throw new NotImplementedException();
        }
        public static void SetBits(ref uint instruction, int nBitPos, int arg2, int num)
        {
            throw new NotImplementedException();
        }

        public static void SetBit(ref uint instruction, int bitNum, bool arg2)
        {
            throw new NotImplementedException();
        }

        public static uint MakeLong(ushort used, ushort arg1)
        {
            throw new NotImplementedException();
        }

        public static object GetBit(object val, int m_nBitOffset)
        {
            throw new NotImplementedException();
        }

        public static bool FitsInSigned(int uiConstant, int arg1)
        {
            throw new NotImplementedException();
        }

        public static uint GetBits(uint arg0, int arg1, int arg2)
        {
            throw new NotImplementedException();
        }
    }
}
