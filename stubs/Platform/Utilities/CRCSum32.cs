// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class CRCSum32
    {
        public CRCSum32()
        {
        }
        public uint CurrentSum { get; set; }

        public void CRC32Update(object unsignedLong)
        {
            throw new NotImplementedException();
        }
    }
}
