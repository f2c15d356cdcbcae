// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceDownloadItem
    {
        public DeviceDownloadItem(PELTELOR.ElreVia.Core.Device.IDeviceIdentification devIdent, object deviceInfo)
        {
        }
        public object DeviceIdentification { get; set; }

        public PELTELOR.ElreVia.Core.DevicesDownloadState DownloadState { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IDevicesDownloadInfo[] DownloadInfo { get; set; }
    }
}
