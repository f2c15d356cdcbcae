// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrStatus
    {
        System.Collections.Generic.List<ulong> alTriggerTimeStampHistory { get; set; }

        ulong ulTriggerTimeStamp { get; set; }

        ulong ulTraceStartTimeStamp { get; set; }

        System.DateTime dtTriggerStartDate { get; set; }

        PELTELOR.ElreVia.Core.Online.TriggerState tsTriggerState { get; set; }

        PELTELOR.ElreVia.Core.PacketState psPacketState { get; set; }
    }
}
