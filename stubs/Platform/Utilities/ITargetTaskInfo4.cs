// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITargetTaskInfo4 : ITargetTaskInfo3
    {
        bool SupportExtendedWatchdog { get; }

        string SystemTick { get; }

        object MaxStatusTasks { get; }

        bool SupportStatus { get; }

        object MaxExternalEvents { get; }

        bool SupportExternal { get; }

        object MaxEventTasks { get; }

        bool SupportEvent { get; }

        object MaxFreeTasks { get; }

        bool SupportFreewheeling { get; }

        uint CycleTimeMax { get; }

        uint CycleTimeMin { get; }

        object MaxIntervalTasks { get; }

        bool SupportInterval { get; }

        object MaxNumOfTasks { get; }
    }
}
