// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class Int16Union
    {
        public ushort m_ushort { get; set; }

        public void ToArray(int arg0, byte[] byBuffer)
        {
            throw new NotImplementedException();
        }
    }
}
