// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeVisitor4 : IBoxTreeVisitor3
    {
        void Visit(IBoxTreeTerminator ibtt);
    }
}
