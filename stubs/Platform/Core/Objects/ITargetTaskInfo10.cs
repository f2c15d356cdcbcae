// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo10 : PELTELOR.ElreVia.Core.Components.ITargetTaskInfo9
    {
        bool MultiCore { get; }

        System.Collections.Generic.IList<object> SystemEventList { get; }

        bool TaskGroupsEditable { get; }

        int MaxTaskPriority { get; }

        string MinTaskPriority { get; }

        bool bExternalEventCycleTime { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IExternalEventInfo> ExternalEvents { get; }

        PELTELOR.ElreVia.TaskConfig.IParamList FreewheelingParameters { get; }

        bool SupportMicroseconds { get; }

        string SystemTick { get; }

        uint CycleTimeModulo { get; }

        uint CycleTimeMax { get; }

        uint CycleTimeMin { get; }

        bool SupportExtendedWatchdog { get; }

        bool SupportStatus { get; }

        bool SupportFreewheeling { get; }

        bool SupportExternal { get; }

        bool SupportEvent { get; }

        bool SupportInterval { get; }
    }
}
