// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacketDiffGenericSnippetContext : IDiffGenericSnippetContext
    {
        bool ShowXAxisFixedDistance { get; set; }

        bool ShowXAxisScaleMode { get; }

        bool ShowPacket { get; set; }

        bool ShowAppearanceSettings { get; set; }

        bool ShowAdditionalRuntimeBuffer { get; set; }

        bool ShowAutostart { get; set; }

        bool ShowTrigger { get; set; }

        ITraceMgrPacket Packet { get; set; }
    }
}
