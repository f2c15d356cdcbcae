// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICompactDiffItem
    {
        string DiffState { get; }

        int SkipCount { get; }

        IEnumerable<object> LeftItems { get; }

        IEnumerable<object> RightItems { get; }
    }
}
