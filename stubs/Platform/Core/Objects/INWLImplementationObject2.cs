// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INWLImplementationObject2 : INWLImplementationObject
    {
        void Accept(INWLItemVisitor visitor);
    }
}
