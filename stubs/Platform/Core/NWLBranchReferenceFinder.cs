// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class NWLBranchReferenceFinder
    {
        public NWLBranchReferenceFinder(LDictionary<int, LList<long>> references)
        {
        }
    }
}
