// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCSegment : ISFCElement
    {
        int ElementCount { get; }

        int Count { get; }

        ISFCSegmentElement GetElement(int idx);

        IGet Get(int idx);
    }
}
