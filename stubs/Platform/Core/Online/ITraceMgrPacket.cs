// Stand-in for the platform's trace packet configuration that the device trace manager sends to the device.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrPacket
    {
        string stTriggerVariable { get; set; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrInfo tmiTrigger { get; }

        TriggerFlags tfTriggerFlags { get; set; }

        byte byTriggerPosition { get; set; }

        TriggerEdge teTriggerEdge { get; set; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] Variables { get; set; }

        string stCondition { get; set; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrInfo tmiCondition { get; }

        PELTELOR.ElreVia.Core.Online.PacketFlags pfPacketFlags { get; set; }

        uint uiBufferEntries { get; set; }

        uint uiEveryNCycles { get; set; }

        string stComment { get; set; }

        string stTaskName { get; set; }

        string stApplicationName { get; set; }

        string stPacketName { get; set; }

        int nPacketHandle { get; set; }

        PELTELOR.ElreVia.Utilities.ITraceMgrStatus tmsStatus { get; }
    }
}
