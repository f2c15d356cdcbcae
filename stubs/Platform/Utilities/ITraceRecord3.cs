// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceRecord3 : ITraceRecord2
    {
        uint uiPostTriggerSamples { get; set; }

        string stTriggerVariable { get; }

        string stCondition { get; }

        string uiEveryNCycles { get; }

        uint uiBufferEntries { get; }

        IList<ITraceVariable> VariableList { get; }

        ITraceMgrInfo tmiCondition { get; }

        ITraceMgrInfo tmiTrigger { get; }

        object bGenerateVisuCode { get; }

        string stTaskName { get; }

        string stTriggerLevel { get; }

        object teTriggerEdge { get; }

        string stComment { get; }

        object guidPOU { get; }

        object TriggerLevel { get; }

        object tfTriggerFlags { get; }

        object bAutostart { get; }

        object bMicroSeconds { get; }
    }
}
