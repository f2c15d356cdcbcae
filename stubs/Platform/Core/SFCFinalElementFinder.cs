// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCFinalElementFinder
    {
        public SFCFinalElementFinder()
        {
        }
        public PELTELOR.ElreVia.SFCObject.ISFCElement LastElement { get; set; }
    }
}
