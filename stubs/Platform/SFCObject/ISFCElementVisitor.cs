// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElementVisitor
    {
        void VisitStep(ISFCStep sfcstep);

        void VisitMacro(ISFCMacro arg0);

        void VisitBranch(ISFCBranch arg0);

        void VisitJump(ISFCJump arg0);

        void VisitTransition(ISFCTransition sfctrans);

        void VisitSegment(ISFCSegment arg0);
    }
}
