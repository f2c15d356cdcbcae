// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CFCCompareWrapper
    {
        public CFCCompareWrapper()
        {
        }
        public ICFCImplementationObject ImplementationObject { get; set; }

        public object OriginalImplementationObjectProvider { get; set; }
    }
}
