// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject5 : ITaskObject4
    {
        string ExternalEvent { get; }

        string Event { get; }

        PELTELOR.ElreVia.TaskConfig.IWatchdog Watchdog { get; }

        string Interval { get; }

        string IntervalUnit { get; }

        object Priority { get; }

        KindOfTask KindOf { get; }

        object TaskGuid { get; }

        string Name { get; }

        string TaskGroup { get; set; }

        object Core { get; set; }

        object ParentSynchronTask { get; }

        IList<object> POUs { get; }

        IMetaObject MetaObject { get; }
    }
}
