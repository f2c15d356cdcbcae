// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacketDiffGenericSnippetContext : PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetContext
    {
        bool ShowXAxisFixedDistance { get; set; }

        bool ShowXAxisScaleMode { get; }

        bool ShowPacket { get; set; }

        bool ShowAppearanceSettings { get; set; }

        bool ShowAdditionalRuntimeBuffer { get; set; }

        bool ShowAutostart { get; set; }

        bool ShowTrigger { get; set; }

        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket Packet { get; set; }
    }
}
