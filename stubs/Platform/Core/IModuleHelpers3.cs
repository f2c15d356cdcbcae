// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ModuleInstance;

namespace PELTELOR.ElreVia.Core
{
    public interface IModuleHelpers3 : IModuleHelpers2
    {
    }
}
