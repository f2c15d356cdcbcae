// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISFCSegmentElement
    {
        long IdParent { get; set; }

        long Id { get; set; }
        void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor arg0);
    }
}
