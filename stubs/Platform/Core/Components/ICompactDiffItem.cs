// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICompactDiffItem
    {
        string DiffState { get; }

        int SkipCount { get; }

        System.Collections.Generic.IEnumerable<object> LeftItems { get; }

        System.Collections.Generic.IEnumerable<object> RightItems { get; }
    }
}
