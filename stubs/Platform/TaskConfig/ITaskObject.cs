// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A task of a task configuration: when the runtime starts it and what it calls.</summary>
    public interface ITaskObject : IObject
    {
        string Name { get; }

        KindOfTask KindOf { get; set; }

        string Priority { get; set; }

        string Interval { get; set; }

        string IntervalUnit { get; set; }

        string Event { get; set; }

        string ExternalEvent { get; set; }

        IWatchdog Watchdog { get; }

        IPouObjectList POUs { get; }

        IParamInstanceList CustomParameters { get; }

        IParamInstanceList EventParameters { get; }

        IParamInstanceList IntervalParameters { get; }

        IParamInstanceList ExternalEventParameters { get; }

        IParamInstanceList FreewheelingParameters { get; }

        IPouObject CreatePOU(string stPou);
    }
}
