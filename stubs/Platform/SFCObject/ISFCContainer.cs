// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCContainer : ISFCElement
    {
        int Count { get; }

        ISFCSegmentElement Get(int idx);
    }
}
