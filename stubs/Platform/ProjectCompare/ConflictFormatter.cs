// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Gives the items that stand in a merge for a range where left, base and right differ.</summary>
    public delegate IEnumerable<object> ConflictFormatter(IEnumerable<object> leftItems, IEnumerable<object> baseItems, IEnumerable<object> rightItems);
}
