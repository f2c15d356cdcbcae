// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo10 : ITargetTaskInfo9
    {
        bool MultiCore { get; }

        IList<object> SystemEventList { get; }

        bool TaskGroupsEditable { get; }

        int MaxTaskPriority { get; }

        string MinTaskPriority { get; }

        bool bExternalEventCycleTime { get; }

        IEnumerable<IExternalEventInfo> ExternalEvents { get; }

        IParamList FreewheelingParameters { get; }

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
