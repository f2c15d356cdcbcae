// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo7 : ITargetTaskInfo6
    {
        int MaxWatchDogSensitivity { get; }

        uint WatchDogTimeMax { get; }

        IPriorityInfo PriorityInfo { get; }
    }
}
