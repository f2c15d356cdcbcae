// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo7 : PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo6
    {
        int MaxWatchDogSensitivity { get; }

        uint WatchDogTimeMax { get; }

        PELTELOR.ElreVia.Core.Objects.IPriorityInfo PriorityInfo { get; }
    }
}
