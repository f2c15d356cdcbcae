// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject5 : PELTELOR.ElreVia.Core.Objects.ITaskObject4
    {
        string ExternalEvent { get; }

        string Event { get; }

        PELTELOR.ElreVia.TaskConfig.IWatchdog Watchdog { get; }

        string Interval { get; }

        string IntervalUnit { get; }

        object Priority { get; }

        PELTELOR.ElreVia.TaskConfig.KindOfTask KindOf { get; }

        object TaskGuid { get; }

        string Name { get; }

        string TaskGroup { get; set; }

        object Core { get; set; }

        object ParentSynchronTask { get; }

        System.Collections.Generic.IList<object> POUs { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }
    }
}
