// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCBranch : ISFCElement
    {
        int SegmentCount { get; }

        bool Parallel { get; }

        object Name { get; set; }

        long Id { get; set; }

        ISFCSegment GetSegment(int i);

        void Accept(ISFCElementVisitor sfcvisitor);
    }
}
