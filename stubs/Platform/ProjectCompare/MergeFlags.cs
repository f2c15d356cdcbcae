// Stand-in for the platform's ProjectCompare merge flags (what a three-way merger supports).
namespace PELTELOR.ElreVia.ProjectCompare
{
    [System.Flags]
    public enum MergeFlags
    {
        None = 0
    }
}
