// Stand-in for the platform (declared from what its callers use): the positions in a task that
// the generated code names in its position pragmas and that the task editor selects. They are
// negative, apart from the ids of the program unit calls (1 and up). The generated code's names
// (Task...) are the editor's fields under other names.
namespace PELTELOR.ElreVia.Core
{
    public enum PositionInfo
    {
        Event = -1,
        Prioroty = -2,
        Type = -3,
        Interval = -4,
        IntervalTime = -5,
        WatchdogTime = -6,
        WatchdogUnit = -7,
        WatchdogSensitivity = -8,
        ExtEvent = -9,
        TaskGroupName = -10,
        TaskGroupPriority = -11,
        TaskAssignItself = -12,
        TaskIsMeasuredTask = -13,
        TaskName = -14,
        Core = -15,

        TaskEventSpecification = Event,
        TaskPriority = Prioroty,
        TaskSetKind = Type,
        TaskInterval = Interval,
        TaskEvent = ExtEvent,
        TaskWatchdogTime = WatchdogTime,
        TaskWatchdogSensitivity = WatchdogSensitivity
    }
}
