// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICFCInput
    {
        void Accept(AbstractCFCItemVisitor arg0);
    }
}
