// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface ICustomDeviceScanner
    {
        void ScanDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj);
    }
}
