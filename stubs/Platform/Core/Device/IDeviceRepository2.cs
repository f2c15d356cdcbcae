// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceRepository2 : PELTELOR.ElreVia.DeviceObject.IDeviceRepository
    {
        PELTELOR.ElreVia.Core.IRepositorySourceCollection Sources { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDeviceDescription> GetAllDevices(object repositorySource);
    }
}
