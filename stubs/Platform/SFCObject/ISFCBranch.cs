// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCBranch : PELTELOR.ElreVia.SFCObject.ISFCElement
    {
        int SegmentCount { get; }

        bool Parallel { get; }

        object Name { get; set; }

        long Id { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCSegment GetSegment(int i);

        void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor sfcvisitor);
    }
}
