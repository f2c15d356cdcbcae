// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVarAdapter
    {
        int MaxDevices { get; }

        int ModulesCount { get; }
    }
}
