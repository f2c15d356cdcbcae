// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord
    {
        string stComment { get; set; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.TraceObject.ITraceVariable> VariableList { get; }

        uint uiBufferEntries { get; set; }

        uint uiEveryNCycles { get; set; }

        bool bGenerateVisuCode { get; set; }

        string stCondition { get; set; }

        string stTriggerLevel { get; set; }

        string stTriggerVariable { get; set; }

        string stRecordName { get; set; }

        PELTELOR.ElreVia.Core.ETraceEdge teTriggerEdge { get; set; }

        object tfTriggerFlags { get; set; }

        System.Guid guidPOU { get; }

        string stTaskName { get; set; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.TraceVariable> Variables { get; }

        System.Collections.Hashtable htPlotLib { get; set; }

        bool bVisible { get; set; }

        bool bSelected { get; set; }

        object tmsStatus { get; }

        bool bAutostart { get; set; }

        bool bMicroSeconds { get; set; }

        PELTELOR.ElreVia.Core.Online.PacketFlags pfPacketFlags { get; set; }

        string stApplicationName { get; set; }

        string stPacketName { get; set; }

        object nPacketHandle { get; set; }
    }
}
