// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Gives the items of a merged sequence preceded by the hunks that could not be applied.</summary>
    public delegate IEnumerable<object> RejectedHunkFormatter(IEnumerable<IDiffItem> mergedSequence, IEnumerable<IEnumerable<IDiffItem>> rejectedHunks);
}
