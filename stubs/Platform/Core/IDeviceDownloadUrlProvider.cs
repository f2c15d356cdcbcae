// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceDownloadUrlProvider
    {
        PELTELOR.ElreVia.Controls.Controls.IDevicesDownloadInfo[] GetDownloadUrls(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, PELTELOR.ElreVia.DeviceObject.IDeviceInfo devInfo);
    }
}
