// Stand-in for the platform (declared from what its callers use): what a cross reference search
// looks for, flags.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [Flags]
    public enum CrossRefSearchType
    {
        Symbol = 0x1,
        Variable = 0x2,
        Access = 0x4,
        All = Symbol | Variable | Access,
        Exact = 0x8,
        InActiveConfiguration = 0x10,
        MATCHED = 0x20,
        UNMATCHED = 0x40
    }
}
