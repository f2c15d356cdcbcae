// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum PositionInfo
    {
        Event,
        Prioroty,
        Type,
        Interval,
        IntervalTime,
        WatchdogTime,
        WatchdogUnit,
        WatchdogSensitivity,
        ExtEvent,
        TaskGroupName,
        TaskGroupPriority,
        TaskAssignItself,
        TaskInterval,
        TaskEventSpecification,
        TaskIsMeasuredTask,
        TaskName,
        TaskPriority,
        TaskSetKind,
        TaskEvent,
        TaskWatchdogTime,
        TaskWatchdogSensitivity,
        Core
    }
}
