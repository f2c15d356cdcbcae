// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public enum DeviceTrackingMode
    {
        System,
        HostName,
        IP4,
        Name,
        ByValue,
        ByName,
        ScanInformation,
        SystemPath,
        TcpIP,
        Serial,
        NAME_TRACKING,
        SYSTEM_TRACKING,
        DirectPath,
        TcpIpPath,
        None,
        TrackForNetworkScans,
        TrackIPAddress
    }
}
