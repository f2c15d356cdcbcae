// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDependentDevice2 : IBuilderDependentDevice
    {
        void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification, bool bAutoInsertDevice);
    }
}
