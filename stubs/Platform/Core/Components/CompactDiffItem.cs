// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CompactDiffItem
    {
        public CompactDiffItem(object contextLines, object contextLines1, DiffState equal)
        {
        }
    }
}
