// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NWLBranchReferenceFinder
    {
        public NWLBranchReferenceFinder(PELTELOR.ElreVia.Utilities.LDictionary<int, PELTELOR.ElreVia.Utilities.LList<long>> references)
        {
        }
    }
}
