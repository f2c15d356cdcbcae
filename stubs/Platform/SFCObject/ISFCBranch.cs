// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCBranch : ISFCElement
    {
        int SegmentCount { get; }

        bool Parallel { get; }

        ISFCSegment GetSegment(int i);
    }
}
