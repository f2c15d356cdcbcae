// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings5 : ICommunicationSettings4
    {
        IScanInformation ScanInformation { get; }

        DeviceTrackingMode TrackingMode { get; set; }
    }
}
