// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord5 : ITraceRecord4
    {
        object tfTriggerFlags { get; set; }

        IList<object> VariableList { get; }

        string TriggerLevel { get; set; }

        uint uiPostTriggerSamples { get; set; }

        object teTriggerEdge { get; set; }

        string stTriggerVariable { get; set; }

        uint uiBufferEntries { get; set; }

        uint uiEveryNCycles { get; set; }

        bool bAutostart { get; set; }

        bool bMicroSeconds { get; set; }

        string stCondition { get; set; }

        string stTaskName { get; set; }

        string stComment { get; set; }

        string stRecordName { get; }
    }
}
