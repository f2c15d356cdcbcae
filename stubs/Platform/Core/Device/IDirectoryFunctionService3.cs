// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CommonIcons;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDirectoryFunctionService3 : IDirectoryFunctionService2
    {
    }
}
