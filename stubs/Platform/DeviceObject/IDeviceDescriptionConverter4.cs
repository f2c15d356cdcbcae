// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter4 : PELTELOR.ElreVia.Core.IDeviceDescriptionConverter3
    {
        System.Version GetExternalConverterPluginVersion(PELTELOR.ElreVia.DeviceObject.IDeviceDescription curDescr);

        bool CheckUpdateExternalConverterFile(System.Version PluginVersionInstalled, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc);
    }
}
