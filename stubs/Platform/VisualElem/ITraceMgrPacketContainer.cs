// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacketContainer
    {
        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket Packet { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElem Element { get; set; }
    }
}
