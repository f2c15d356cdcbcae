// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderExtendedDriverInfo3 : PELTELOR.ElreVia.DeviceObject.IBuilderExtendedDriverInfo2
    {
        PELTELOR.ElreVia.DeviceObject.IBuilderLib AddRequiredLib(string libName, string libVendor, string libVersion, string libIdentifier, string libPlaceholder);

        PELTELOR.ElreVia.DeviceObject.IBuilderLib AddRequiredLib(string libName, string libVendor, string libVersion, string libIdentifier);

        PELTELOR.ElreVia.DeviceObject.IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceHolderLib);
    }
}
