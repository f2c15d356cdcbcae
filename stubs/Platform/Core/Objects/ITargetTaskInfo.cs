// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo
    {
        int MaxStatusTasks { get; }

        bool SupportStatus { get; }

        int MaxExternalEvents { get; }

        bool SupportExternal { get; }

        int MaxEventTasks { get; }

        bool SupportEvent { get; }

        int MaxFreeTasks { get; }

        bool SupportFreewheeling { get; }

        int MaxIntervalTasks { get; }

        bool SupportInterval { get; }

        int MaxNumOfTasks { get; }

        int MaxTaskPriority { get; }
    }
}
