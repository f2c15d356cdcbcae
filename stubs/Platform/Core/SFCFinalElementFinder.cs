// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class SFCFinalElementFinder
    {
        public SFCFinalElementFinder()
        {
        }
        public ISFCElement LastElement { get; set; }
    }
}
