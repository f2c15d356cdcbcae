// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OptionPages
{
    public enum DirtyState
    {
        Cancelled,
        Dirty,
        Clean
    }
}
