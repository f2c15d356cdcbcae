// Stand-in for the platform's service groups of the runtime protocol that have names.
namespace PELTELOR.ElreVia.Core
{
    public enum Services : ushort
    {
        Device = 1,
        Application = 2
    }
}
