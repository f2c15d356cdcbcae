// Stand-in for the platform's ProjectCompare merge result.
namespace PELTELOR.ElreVia.ProjectCompare
{
    public enum MergeResult
    {
        None = 0
    }
}
