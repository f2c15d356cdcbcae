// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo
    {
        object MaxStatusTasks { get; }

        bool SupportStatus { get; }

        int MaxExternalEvents { get; }

        bool SupportExternal { get; }

        object MaxEventTasks { get; }

        bool SupportEvent { get; }

        object MaxFreeTasks { get; }

        bool SupportFreewheeling { get; }

        object MaxIntervalTasks { get; }

        bool SupportInterval { get; }

        int MaxNumOfTasks { get; }

        int MaxTaskPriority { get; }
    }
}
