// Stand-in for the platform's byte swapper: turns values between the host's little-endian order and
// the order of the target (swaps when the target is Motorola, i.e. big-endian).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class Swapper
    {
        private readonly bool _bSwap;

        public Swapper(bool bMotorola)
        {
            _bSwap = bMotorola;
        }

        public ushort Swap(ushort usValue)
        {
            return _bSwap ? (ushort)((usValue >> 8) | (usValue << 8)) : usValue;
        }

        public short Swap(short nValue)
        {
            return (short)Swap((ushort)nValue);
        }

        public uint Swap(uint uiValue)
        {
            if (!_bSwap)
                return uiValue;
            return (uiValue >> 24) | ((uiValue >> 8) & 0xFF00) | ((uiValue << 8) & 0xFF0000) | (uiValue << 24);
        }

        public int Swap(int nValue)
        {
            return (int)Swap((uint)nValue);
        }

        public ulong Swap(ulong ulValue)
        {
            if (!_bSwap)
                return ulValue;
            return ((ulong)Swap((uint)ulValue) << 32) | Swap((uint)(ulValue >> 32));
        }

        public long Swap(long lValue)
        {
            return (long)Swap((ulong)lValue);
        }

        public float Swap(float fValue)
        {
            return _bSwap ? BitConverter.ToSingle(BitConverter.GetBytes(Swap(BitConverter.ToUInt32(BitConverter.GetBytes(fValue), 0))), 0) : fValue;
        }

        public double Swap(double dValue)
        {
            return _bSwap ? BitConverter.Int64BitsToDouble(Swap(BitConverter.DoubleToInt64Bits(dValue))) : dValue;
        }
    }
}
