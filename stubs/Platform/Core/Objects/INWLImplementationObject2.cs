// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INWLImplementationObject2 : PELTELOR.ElreVia.Core.Objects.INWLImplementationObject
    {
        void Accept(PELTELOR.ElreVia.Core.INWLItemVisitor visitor);
    }
}
