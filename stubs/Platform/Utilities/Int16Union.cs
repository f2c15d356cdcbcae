// Stand-in for the platform's Utilities union: the same 2 bytes read as each integer, float and byte
// type (in this machine's byte order).
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Int16Union
    {
        [FieldOffset(0)] public short m_short;
        [FieldOffset(0)] public ushort m_ushort;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;

        public static Int16Union Empty()
        {
            return new Int16Union();
        }

        /// <summary>Copies the 2 bytes into the array, from its start.</summary>
        public void GetBytes(byte[] bytes)
        {
            ToArray(0, bytes);
        }

        /// <summary>Copies the 2 bytes into the array, from the index on.</summary>
        public void ToArray(int nIndex, byte[] bytes)
        {
            for (int i = 0; i < 2; i++)
                bytes[nIndex + i] = this[i];
        }

        /// <summary>Reads the 2 bytes from the start of the array.</summary>
        public void SetBytes(byte[] bytes)
        {
            for (int i = 0; i < 2; i++)
                this[i] = bytes[i];
        }

        byte this[int i]
        {
            get { return (byte)(m_ushort >> (8 * i)); }
            set { m_ushort = (ushort)((m_ushort & ~(0xFF << (8 * i))) | (value << (8 * i))); }
        }
    }
}
