// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RepositoryElementsResolver
{
    public class ResolverInstances
    {
        public static PELTELOR.ElreVia.Core.Device.IDeviceResolver DeviceResolver { get; set; }

        public static PELTELOR.ElreVia.Core.ILibraryResolver LibraryResolver { get; set; }
    }
}
