// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCSegment : ISFCContainer
    {
        int ElementCount { get; }

        ISFCSegmentElement GetElement(int idx);

        void InsertElement(int idx, ISFCSegmentElement elem);

        void AppendElement(ISFCSegmentElement elem);

        void RemoveElement(int idx);
    }
}
