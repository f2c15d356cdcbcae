// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    public interface ITraceMgrPacket2 : ITraceMgrPacket
    {
        uint AdditionalRuntimeBufferForNMilliseconds { get; set; }
    }
}
