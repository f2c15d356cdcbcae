// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings5 : PELTELOR.ElreVia.Core.ICommunicationSettings4
    {
        PELTELOR.ElreVia.DeviceObject.IScanInformation ScanInformation { get; }

        PELTELOR.ElreVia.Core.Device.DeviceTrackingMode TrackingMode { get; }

        string Name { get; }

        bool SecureOnlineMode { get; }
    }
}
