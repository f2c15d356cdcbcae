// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ModuleInstance
{
    public interface IModuleHelpers2 : PELTELOR.ElreVia.Core.IModuleHelpers
    {
    }
}
