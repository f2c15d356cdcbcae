// Stand-in for the platform (declared from what its callers use).
// The values are not known: None is 0 (the declaration parser's "NONE"), the others are distinct
// bits in declaration order.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    [Flags]
    public enum EModuleStandardTaskFlags
    {
        Generate = 1,
        TaskNameAssignmentLocked = 2,
        TaskOptional = 4,
        TaskFixed = 8,
        IoTask = 16,
        CreateIfMissing = 32,
        ReadOnly = 64,
        UpdateIOImages = 128,
        None = 0,
        MOD_TASK_SHARE_IO = 256
    }
}
