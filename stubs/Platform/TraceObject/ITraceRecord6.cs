// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord6 : ITraceRecord5, ITraceMgrPacket3
    {
        IAxisSettings TimeAxis { get; }

        uint uiBufferEntries { get; set; }

        uint uiEveryNCycles { get; set; }

        string stTaskName { get; set; }

        bool bGenerateVisuCode { get; set; }

        uint uiPostTriggerSamples { get; set; }

        object teTriggerEdge { get; set; }

        object tfTriggerFlags { get; set; }

        string stComment { get; set; }

        bool bAutostart { get; set; }

        PacketFlags pfPacketFlags { get; set; }

        string stCondition { get; set; }

        string TriggerLevel { get; set; }

        string stTriggerVariable { get; set; }

        bool bMicroSeconds { get; set; }

        IList<ITraceVariable> VariableList { get; }

        IList<ITraceDiagram> Diagrams { get; }

        string stRecordName { get; set; }

        string stApplicationName { get; }

        uint VariableCount { get; }

        ITraceMgrStatus tmsStatus { get; }

        int nPacketHandle { get; set; }

        string stPacketName { get; set; }

        string stTriggerLevel { get; set; }

        object GetVariable(int arg0);

        object Clone();

        bool AssureDiagramConfiguration();
    }
}
