// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCItemComparer : PELTELOR.ElreVia.ProjectCompare.IDiffComparer
    {
        void Initialize(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject implObjLeft, PELTELOR.ElreVia.CFCObject.ICFCImplementationObject implObjRight);

        bool OnlyExecutionOrderChanged(PELTELOR.ElreVia.CFCObject.ICFCElement leftElement, PELTELOR.ElreVia.CFCObject.ICFCElement rightElement, bool bIgnoreWhitespace, bool bIgnoreComments, bool arg4);
    }
}
