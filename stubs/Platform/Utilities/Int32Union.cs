// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class Int32Union
    {
        public static Int32Union Empty()
        {
            throw new NotImplementedException();
        }

        public Int32Union()
        {
        }
        public uint m_uint { get; set; }

        public float m_float { get; set; }

        public int m_int { get; set; }

        public void GetBytes(byte[] bytes)
        {
            throw new NotImplementedException();
        }

        public void ToArray(int arg0, byte[] byBuffer)
        {
            throw new NotImplementedException();
        }

        public void SetBytes(byte[] abyValue)
        {
            throw new NotImplementedException();
        }
    }
}
