// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [Flags]
    public enum DataSegmentFlags
    {
        None = 0,
        Code = 0x1,
        Datasegment = 0x2,
        HoldProtection = 0x4
    }
}
