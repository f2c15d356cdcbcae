// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum AddressFlags
    {
        ebsAdrExtSegadr,
        ebsAdrNo,
        ebsAdrDP,
        ebsAdrPA,
        ebsAdrSh,
        ebsAdrService,
        ebsAddrMonitoringService2,
        NONE,
        DEVICE_VAR_PROPERTY,
        POINTER_DEREF,
        DEVICE_VAR,
        REQUIRES_FB_ACCESS,
        IOMAP_PARAM,
        DEVITEM_PARAM,
        OnlineChange,
        Read,
        Addressing,
        Detailed,
        DirectAddress,
        LargeAddressing,
        OffsetAddressing,
        AccessPath,
        MonitoringService,
        Monitoring2
    }
}
