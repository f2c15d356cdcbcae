// Stand-in for the platform's commands of the force service group.
namespace PELTELOR.ElreVia.Utilities
{
    public enum ForceCommands : ushort
    {
        CyclicForce = 1
    }
}
