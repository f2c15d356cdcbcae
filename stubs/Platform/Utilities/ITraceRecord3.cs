// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceRecord3 : PELTELOR.ElreVia.TraceObject.ITraceRecord2
    {
        uint uiPostTriggerSamples { get; set; }

        string stTriggerVariable { get; }

        string stCondition { get; }

        string uiEveryNCycles { get; }

        uint uiBufferEntries { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.TraceObject.ITraceVariable> VariableList { get; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrInfo tmiCondition { get; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrInfo tmiTrigger { get; }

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
