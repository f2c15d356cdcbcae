// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacketContainer
    {
        ITraceMgrPacket Packet { get; set; }

        IVisualElem Element { get; set; }
    }
}
