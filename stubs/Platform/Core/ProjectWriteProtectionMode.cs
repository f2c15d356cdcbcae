// Stand-in for the platform (declared from what its callers use): how a project is protected
// against writing (flags). 057's callers save a project whose mode is Generally (0) at once and
// take another path (save as) for any other mode.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum ProjectWriteProtectionMode
    {
        Generally = 0,
        ReadOnly = 1,
        Released = 2
    }
}
