// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCBranch : ISFCContainer
    {
        int SegmentCount { get; }

        bool Parallel { get; set; }

        ISFCSegment GetSegment(int idx);

        void InsertSegment(int idx, ISFCSegment segment);

        void AppendSegment(ISFCSegment segment);

        void RemoveSegment(int idx);
    }
}
