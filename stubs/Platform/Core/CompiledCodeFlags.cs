// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum CompiledCodeFlags
    {
        None = 0
    }
}
