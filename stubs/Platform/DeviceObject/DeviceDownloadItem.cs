// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceDownloadItem
    {
        public DeviceDownloadItem(IDeviceIdentification devIdent, object deviceInfo)
        {
        }
        public object DeviceIdentification { get; set; }

        public DevicesDownloadState DownloadState { get; set; }

        public IDevicesDownloadInfo[] DownloadInfo { get; set; }
    }
}
