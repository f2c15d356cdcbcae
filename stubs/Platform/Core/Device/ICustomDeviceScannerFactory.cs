// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface ICustomDeviceScannerFactory
    {
        PELTELOR.ElreVia.Core.Device.ICustomDeviceScanner CreateDeviceScanner(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj);
    }
}
