// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCSegment : PELTELOR.ElreVia.SFCObject.ISFCElement
    {
        int ElementCount { get; }

        int Count { get; }

        PELTELOR.ElreVia.Core.ISFCSegmentElement GetElement(int idx);

        PELTELOR.ElreVia.SFCObject.IGet Get(int idx);

        void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor sfcvisitor);
    }
}
