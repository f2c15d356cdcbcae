// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElementVisitor
    {
        void VisitSegment(ISFCSegment sfcsegment);

        void VisitTransition(ISFCTransition sfctrans);

        void VisitStep(ISFCStep sfcstep);

        void VisitBranch(ISFCBranch sfcbranch);

        void VisitJump(ISFCJump sfcjump);

        void VisitMacro(ISFCMacro sfcmacro);

        void VisitActionAssociation(ISFCActionAssociation sfcaa);
    }
}
