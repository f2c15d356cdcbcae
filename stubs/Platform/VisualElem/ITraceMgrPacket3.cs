// Stand-in for the platform (declared from what its callers use): the visualization's trace packet,
// third version, which makes a new packet with the default settings.
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacket3 : Trace.ITraceMgrPacket2
    {
        ITraceMgrPacket CreateDefaultInstance();
    }
}
