// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ModuleInstance
{
    public interface IModuleHelpers2 : IModuleHelpers
    {
    }
}
