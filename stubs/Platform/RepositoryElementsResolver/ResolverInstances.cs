// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.RepositoryElementsResolver
{
    public class ResolverInstances
    {
        public static IDeviceResolver DeviceResolver { get; set; }

        public static ILibraryResolver LibraryResolver { get; set; }
    }
}
