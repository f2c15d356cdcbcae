// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class SFCBranchLabelCollector
    {
        public SFCBranchLabelCollector()
        {
        }
        public IList Labels { get; set; }
    }
}
