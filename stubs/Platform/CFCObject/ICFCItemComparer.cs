// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCItemComparer : IDiffComparer
    {
        void Initialize(ICFCImplementationObject implObjLeft, ICFCImplementationObject implObjRight);

        bool OnlyExecutionOrderChanged(ICFCElement leftElement, ICFCElement rightElement, bool bIgnoreWhitespace, bool bIgnoreComments, bool arg4);
    }
}
