// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INWLItemVisitor
    {
        void Visit(PELTELOR.ElreVia.Core.Objects.INWLImplementationObject2 arg0);
    }
}
