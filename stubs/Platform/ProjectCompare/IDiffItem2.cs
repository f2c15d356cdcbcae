// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffItem2 : IDiffItem
    {
        /// <summary>The number of rows a skipped row stands for (0 for the others).</summary>
        int SkipCount { get; }
    }
}
