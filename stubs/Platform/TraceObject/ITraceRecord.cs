// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord
    {
        string stComment { get; set; }

        System.Collections.Generic.IList<ITraceVariable> VariableList { get; }

        uint uiBufferEntries { get; set; }

        uint uiEveryNCycles { get; set; }

        bool bGenerateVisuCode { get; set; }

        string stCondition { get; set; }

        string stTriggerLevel { get; set; }

        string stTriggerVariable { get; set; }

        string stRecordName { get; set; }

        TriggerEdge teTriggerEdge { get; set; }

        PELTELOR.ElreVia.Core.Online.TriggerFlags tfTriggerFlags { get; set; }

        Guid guidPOU { get; }

        string stTaskName { get; set; }

        System.Collections.Generic.IEnumerable<ITraceVariable> Variables { get; }

        Hashtable htPlotLib { get; set; }

        bool bVisible { get; set; }

        bool bSelected { get; set; }

        PELTELOR.ElreVia.Utilities.ITraceMgrStatus tmsStatus { get; }

        bool bAutostart { get; set; }

        bool bMicroSeconds { get; set; }

        PacketFlags pfPacketFlags { get; set; }

        string stApplicationName { get; set; }

        string stPacketName { get; set; }

        int nPacketHandle { get; set; }
    }
}
