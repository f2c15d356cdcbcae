// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderExtendedDriverInfo3 : IBuilderExtendedDriverInfo2
    {
        IBuilderLib AddRequiredLib(string libName, string libVendor, string libVersion, string libIdentifier, string libPlaceholder);

        IBuilderLib AddRequiredLib(string libName, string libVendor, string libVersion, string libIdentifier);

        IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceHolderLib);
    }
}
