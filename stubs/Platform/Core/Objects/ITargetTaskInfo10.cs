// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo10 : ITargetTaskInfo9
    {

        bool TaskGroupsEditable { get; }

        int MinTaskPriority { get; }

        bool bExternalEventCycleTime { get; }

        IEnumerable<IExternalEventInfo> ExternalEvents { get; }

        IParamList FreewheelingParameters { get; }

        bool SupportMicroseconds { get; }

        uint CycleTimeModulo { get; }
    }
}
