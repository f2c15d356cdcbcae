// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>A trace record is the packet that the device trace manager sends (its trigger, condition, buffer, task, names and status).</summary>
    public interface ITraceRecord : ITraceMgrPacket3
    {
        ITraceVariableList VariableList { get; }

        bool bGenerateVisuCode { get; set; }

        string stTriggerLevel { get; set; }

        string stRecordName { get; set; }

        Guid guidPOU { get; }

        new System.Collections.Generic.IEnumerable<ITraceVariable> Variables { get; }

        Hashtable htPlotLib { get; set; }

        bool bVisible { get; set; }

        bool bSelected { get; set; }

        bool bAutostart { get; set; }

        bool bMicroSeconds { get; set; }
    }
}
