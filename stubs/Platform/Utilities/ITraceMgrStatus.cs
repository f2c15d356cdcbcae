// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrStatus
    {
        List<ulong> alTriggerTimeStampHistory { get; set; }

        ulong ulTriggerTimeStamp { get; set; }

        ulong ulTraceStartTimeStamp { get; set; }

        DateTime dtTriggerStartDate { get; set; }

        TriggerState tsTriggerState { get; set; }

        PacketState psPacketState { get; set; }
    }
}
