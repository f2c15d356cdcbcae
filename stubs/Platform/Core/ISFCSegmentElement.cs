// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ISFCSegmentElement
    {
        long IdParent { get; set; }

        long Id { get; set; }
        void Accept(ISFCElementVisitor arg0);
    }
}
