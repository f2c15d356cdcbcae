// Stand-in for the platform (declared from what its callers use).
// The values are not known: None is 0 (the declaration parser's "NONE"), the others are distinct
// bits in declaration order.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    [Flags]
    public enum EModuleCustomTaskFlags
    {
        SharedPointer = 1,
        Shared = 2,
        IoTask = 4,
        UpdateIOImages = 8,
        None = 0,
        MOD_TASK_SHARED_OBJECT = 16,
        MOD_TASK_OBJECT_BASE = 32,
        HasEmbeddedTask = 64
    }
}
