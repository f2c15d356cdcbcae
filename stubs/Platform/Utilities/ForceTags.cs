// Stand-in for the platform's tag ids of the force service group.
namespace PELTELOR.ElreVia.Utilities
{
    public enum ForceTags : ushort
    {
        ForceState = 1
    }
}
