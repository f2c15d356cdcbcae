// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord6 : PELTELOR.ElreVia.TraceObject.ITraceRecord5, PELTELOR.ElreVia.Core.Online.ITraceMgrPacket3
    {
        PELTELOR.ElreVia.TraceObject.IAxisSettings TimeAxis { get; }

        uint uiBufferEntries { get; set; }

        uint uiEveryNCycles { get; set; }

        string stTaskName { get; set; }

        bool bGenerateVisuCode { get; set; }

        uint uiPostTriggerSamples { get; set; }

        object teTriggerEdge { get; set; }

        object tfTriggerFlags { get; set; }

        string stComment { get; set; }

        bool bAutostart { get; set; }

        PELTELOR.ElreVia.Core.Online.PacketFlags pfPacketFlags { get; set; }

        string stCondition { get; set; }

        string TriggerLevel { get; set; }

        string stTriggerVariable { get; set; }

        bool bMicroSeconds { get; set; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.TraceObject.ITraceVariable> VariableList { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.TraceObject.ITraceDiagram> Diagrams { get; }

        string stRecordName { get; set; }

        string stApplicationName { get; }

        uint VariableCount { get; }

        PELTELOR.ElreVia.Utilities.ITraceMgrStatus tmsStatus { get; }

        int nPacketHandle { get; set; }

        string stPacketName { get; set; }

        string stTriggerLevel { get; set; }

        object GetVariable(int arg0);

        object Clone();

        bool AssureDiagramConfiguration();
    }
}
