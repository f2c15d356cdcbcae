// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class CRC16
    {
        public CRC16()
        {
        }
        public ushort CRC { get; set; }

        public void AddData(byte[] arg0)
        {
            throw new NotImplementedException();
        }
    }
}
