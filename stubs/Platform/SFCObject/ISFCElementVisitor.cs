// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElementVisitor
    {
        void VisitStep(PELTELOR.ElreVia.SFCObject.ISFCStep sfcstep);

        void VisitMacro(PELTELOR.ElreVia.SFCObject.ISFCMacro arg0);

        void VisitBranch(PELTELOR.ElreVia.SFCObject.ISFCBranch arg0);

        void VisitJump(PELTELOR.ElreVia.SFCObject.ISFCJump arg0);

        void VisitTransition(PELTELOR.ElreVia.SFCObject.ISFCTransition sfctrans);

        void VisitSegment(PELTELOR.ElreVia.SFCObject.ISFCSegment arg0);
    }
}
