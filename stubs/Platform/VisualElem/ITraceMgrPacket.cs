// Stand-in for the platform (declared from what its callers use): the visualization's trace packet
// (trigger, task, buffer, appearance and its variables).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacket : IPersistableTrendRecordingPacket
    {
        string TaskName { get; set; }

        TriggerEdge TriggerEdge { get; set; }

        uint PostTriggerSamples { get; set; }

        string Comment { get; set; }

        PacketFlags PacketFlags { get; set; }

        string TriggerLevel { get; set; }

        string TriggerVariable { get; set; }

        uint EveryNCycles { get; set; }

        IAppearanceSettings Appearance { get; set; }

        uint BufferEntries { get; set; }

        string PacketName { get; set; }

        uint BufferPerVariable { get; set; }

        void RemoveVariable(ITraceMgrVariable variable);

        void AddVariable(ITraceMgrVariable variable);
    }
}
