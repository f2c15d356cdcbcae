// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacket : IPersistableTrendRecordingPacket
    {
        string TaskName { get; set; }

        object TriggerEdge { get; set; }

        uint PostTriggerSamples { get; set; }

        string Comment { get; set; }

        object PacketFlags { get; set; }

        string TriggerLevel { get; set; }

        string TriggerVariable { get; set; }

        uint EveryNCycles { get; set; }

        object Appearance { get; set; }

        uint BufferEntries { get; set; }

        string PacketName { get; set; }

        uint BufferPerVariable { get; set; }

        void RemoveVariable(object variable);

        void AddVariable(object variable);
    }
}
