// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [Flags]
    public enum DiffFlags
    {
        None = 0,
        IgnoreWhitespace = 0x1,
        IgnoreComments = 0x2,
        IgnoreProperties = 0x4
    }
}
