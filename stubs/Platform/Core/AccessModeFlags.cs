// Stand-in for the platform (declared from what its callers use): how generated code accesses a
// variable (flags, combined).
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum AccessModeFlags
    {
        None = 0,
        Read = 0x1,
        Write = 0x2,
        Address = 0x4,
        Set = 0x8,
        Reset = 0x10,
        BitSet = 0x20,
        BitReset = 0x40,
        AddressToStack = 0x80,
        SysMemBaseIsSP = 0x100,
        Local_Frame = 0x200
    }
}
