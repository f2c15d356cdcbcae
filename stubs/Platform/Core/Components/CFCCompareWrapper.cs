// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CFCCompareWrapper
    {
        public CFCCompareWrapper()
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCImplementationObject ImplementationObject { get; set; }

        public object OriginalImplementationObjectProvider { get; set; }
    }
}
