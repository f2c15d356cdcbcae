// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleCustomTaskInfo
    {
        string MethodName { get; }

        byte Priority { get; }

        TimeSpan Interval { get; }

        EModuleCustomTaskFlags Flags { get; }
    }
}
