// Stand-in for the platform's Utilities union: the same 4 bytes read as each integer, float and byte
// type (in this machine's byte order).
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Int32Union
    {
        [FieldOffset(0)] public int m_int;
        [FieldOffset(0)] public uint m_uint;
        [FieldOffset(0)] public float m_float;
        [FieldOffset(0)] public short m_short0;
        [FieldOffset(0)] public ushort m_ushort0;
        [FieldOffset(2)] public short m_short1;
        [FieldOffset(2)] public ushort m_ushort1;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;
        [FieldOffset(2)] public byte m_byte2;
        [FieldOffset(3)] public byte m_byte3;

        public static Int32Union Empty()
        {
            return new Int32Union();
        }

        /// <summary>Copies the 4 bytes into the array, from its start.</summary>
        public void GetBytes(byte[] bytes)
        {
            ToArray(0, bytes);
        }

        /// <summary>Copies the 4 bytes into the array, from the index on.</summary>
        public void ToArray(int nIndex, byte[] bytes)
        {
            for (int i = 0; i < 4; i++)
                bytes[nIndex + i] = this[i];
        }

        /// <summary>Reads the 4 bytes from the start of the array.</summary>
        public void SetBytes(byte[] bytes)
        {
            for (int i = 0; i < 4; i++)
                this[i] = bytes[i];
        }

        byte this[int i]
        {
            get { return (byte)(m_uint >> (8 * i)); }
            set { m_uint = (m_uint & ~(0xFFu << (8 * i))) | ((uint)value << (8 * i)); }
        }
    }
}
