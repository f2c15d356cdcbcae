// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.TaskConfig.IParamInstanceList CustomParameters { get; }

        PELTELOR.ElreVia.TaskConfig.IParamInstanceList EventParameters { get; }

        PELTELOR.ElreVia.TaskConfig.IParamInstanceList IntervalParameters { get; }

        PELTELOR.ElreVia.TaskConfig.IParamInstanceList ExternalEventParameters { get; }

        PELTELOR.ElreVia.TaskConfig.IParamInstanceList FreewheelingParameters { get; }

        string Priority { get; set; }

        string IntervalUnit { get; set; }

        string Interval { get; set; }

        PELTELOR.ElreVia.TaskConfig.KindOfTask KindOf { get; set; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.TaskConfig.IWatchdog Watchdog { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.TaskConfig.IPouObject> POUs { get; }

        string Name { get; }

        string Event { get; set; }

        string ExternalEvent { get; set; }

        PELTELOR.ElreVia.TaskConfig.IPouObject CreatePOU(string stPou);
    }
}
