// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICFCOutput
    {
        void Accept(AbstractCFCItemVisitor arg0);
    }
}
