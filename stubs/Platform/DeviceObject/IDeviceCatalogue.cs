// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCatalogue
    {
        PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter CreateChildConnectorFilter(string[] filter);
    }
}
