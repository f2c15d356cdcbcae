// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IBoxTreeVisitor
    {
        void VisitOperand(IBoxTreeOperand ibto);

        void VisitBox(IBoxTreeBox ibtb);

        void VisitAssign(IBoxTreeAssign ibta);
    }
}
