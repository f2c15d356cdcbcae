// Stand-in for the platform's Utilities union: the same 8 bytes read as each integer, float and byte
// type (in this machine's byte order).
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Int64Union
    {
        [FieldOffset(0)] public long m_long;
        [FieldOffset(0)] public ulong m_ulong;
        [FieldOffset(0)] public double m_double;
        [FieldOffset(0)] public int m_int0;
        [FieldOffset(0)] public uint m_uint0;
        [FieldOffset(4)] public int m_int1;
        [FieldOffset(4)] public uint m_uint1;
        [FieldOffset(0)] public float m_float;
        [FieldOffset(0)] public short m_short0;
        [FieldOffset(0)] public ushort m_ushort0;
        [FieldOffset(2)] public short m_short1;
        [FieldOffset(2)] public ushort m_ushort1;
        [FieldOffset(4)] public short m_short2;
        [FieldOffset(4)] public ushort m_ushort2;
        [FieldOffset(6)] public short m_short3;
        [FieldOffset(6)] public ushort m_ushort3;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;
        [FieldOffset(2)] public byte m_byte2;
        [FieldOffset(3)] public byte m_byte3;
        [FieldOffset(4)] public byte m_byte4;
        [FieldOffset(5)] public byte m_byte5;
        [FieldOffset(6)] public byte m_byte6;
        [FieldOffset(7)] public byte m_byte7;

        public static Int64Union Empty()
        {
            return new Int64Union();
        }

        /// <summary>Copies the 8 bytes into the array, from its start.</summary>
        public void GetBytes(byte[] bytes)
        {
            ToArray(0, bytes);
        }

        /// <summary>Copies the 8 bytes into the array, from the index on.</summary>
        public void ToArray(int nIndex, byte[] bytes)
        {
            for (int i = 0; i < 8; i++)
                bytes[nIndex + i] = this[i];
        }

        /// <summary>Reads the 8 bytes from the start of the array.</summary>
        public void SetBytes(byte[] bytes)
        {
            for (int i = 0; i < 8; i++)
                this[i] = bytes[i];
        }

        byte this[int i]
        {
            get { return (byte)(m_ulong >> (8 * i)); }
            set { m_ulong = (m_ulong & ~(0xFFUL << (8 * i))) | ((ulong)value << (8 * i)); }
        }
    }
}
