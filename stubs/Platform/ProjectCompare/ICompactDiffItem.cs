// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A block of rows of the same kind in a compact diff.</summary>
    public interface ICompactDiffItem
    {
        DiffState DiffState { get; }

        int SkipCount { get; }

        IList<object> LeftItems { get; }

        IList<object> RightItems { get; }
    }
}
