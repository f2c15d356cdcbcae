// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCSegmentElement
    {
        long Id { get; }

        long IdParent { get; }

        void Accept(ISFCElementVisitor visitor);
    }
}
