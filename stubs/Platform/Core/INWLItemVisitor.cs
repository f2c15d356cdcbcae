// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface INWLItemVisitor
    {
        void Visit(INWLImplementationObject2 arg0);
    }
}
