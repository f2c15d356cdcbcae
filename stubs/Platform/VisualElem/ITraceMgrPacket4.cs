// Stand-in for the platform (declared from what its callers use): the visualization's trace packet,
// fourth version.
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrPacket4 : ITraceMgrPacket3
    {
    }
}
