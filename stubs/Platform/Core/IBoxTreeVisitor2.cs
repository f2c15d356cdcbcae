// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IBoxTreeVisitor2 : IBoxTreeVisitor
    {
        void VisitDemux(IBoxTreeDemux ibtdm);

        void VisitMux(IBoxTreeMux ibtm);
    }
}
