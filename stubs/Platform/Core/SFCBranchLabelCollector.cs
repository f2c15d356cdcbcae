// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCBranchLabelCollector
    {
        public SFCBranchLabelCollector()
        {
        }
        public System.Collections.IList Labels { get; set; }
    }
}
