// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class Int64Union
    {
        public static Int64Union Empty()
        {
            throw new NotImplementedException();
        }

        public Int64Union()
        {
        }
        public int m_int1 { get; set; }

        public int m_int0 { get; set; }

        public ulong m_ulong { get; set; }

        public byte m_byte0 { get; set; }

        public long m_long { get; set; }

        public float m_float { get; set; }

        public uint m_uint0 { get; set; }

        public uint m_uint1 { get; set; }

        public double m_double { get; set; }

        public ushort m_ushort2 { get; set; }

        public void GetBytes(byte[] bytes)
        {
            throw new NotImplementedException();
        }
    }
}
