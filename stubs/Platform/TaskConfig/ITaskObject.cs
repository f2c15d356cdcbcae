// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskObject : IObject
    {
        IParamInstanceList CustomParameters { get; }

        IParamInstanceList EventParameters { get; }

        IParamInstanceList IntervalParameters { get; }

        IParamInstanceList ExternalEventParameters { get; }

        IParamInstanceList FreewheelingParameters { get; }

        string Priority { get; set; }

        string IntervalUnit { get; set; }

        string Interval { get; set; }

        KindOfTask KindOf { get; set; }

        PELTELOR.ElreVia.TaskConfig.IWatchdog Watchdog { get; }

        IList<IPouObject> POUs { get; }

        string Name { get; }

        string Event { get; set; }

        string ExternalEvent { get; set; }

        IPouObject CreatePOU(string stPou);
    }
}
