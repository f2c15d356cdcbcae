// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CompactDiffItem
    {
        public CompactDiffItem(object contextLines, object contextLines1, PELTELOR.ElreVia.ProjectCompare.DiffState equal)
        {
        }
    }
}
