// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class CleanupProfileReporter
    {
        public CleanupProfileReporter(Profile profile)
        {
        }
    }
}
