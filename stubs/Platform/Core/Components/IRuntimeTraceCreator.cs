// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IRuntimeTraceCreator
    {
        PELTELOR.ElreVia.Core.Objects.INameGuidObject Application { get; set; }

        bool ShowCursor { get; set; }

        PELTELOR.ElreVia.VisualElem.ITraceMgrPacketContainer Packet { get; set; }

        System.Drawing.Rectangle Position { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElem CreateVisualElement(object instanceName);
    }
}
