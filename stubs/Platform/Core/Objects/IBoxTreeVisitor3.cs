// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IBoxTreeVisitor3 : IBoxTreeVisitor2
    {
        void Visit(IBoxTreeParallel ibtp);
    }
}
