// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DiffItem
    {
        public DiffItem(object leftItem, object rightItem, PELTELOR.ElreVia.ProjectCompare.DiffState rightOnly)
        {
        }
    }
}
