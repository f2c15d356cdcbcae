// Stand-in for the platform (declared from what its callers use): how a project is protected
// against writing (flags).
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum ProjectWriteProtectionMode
    {
        Generally = 1,
        Released = 2
    }
}
