// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDependentDevice2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDependentDevice
    {
        void AddDependentDevice(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification deviceIdentification, bool bAutoInsertDevice);
    }
}
