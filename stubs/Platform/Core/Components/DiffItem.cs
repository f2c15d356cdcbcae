// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public class DiffItem
    {
        public DiffItem(object leftItem, object rightItem, DiffState rightOnly)
        {
        }
    }
}
