// Stand-in for the platform's address flags of a traced variable (a 32-bit value on the wire): how
// the trace manager finds the value. The parts name one flag in several spellings; those names are
// aliases of one value (Addressing with Detailed is the area/offset form, 33; Addressing with
// Monitoring2 the monitoring byte code form, 513).
namespace PELTELOR.ElreVia.Core.Online
{
    [System.Flags]
    public enum AddressFlags
    {
        NONE = 0,
        Addressing = 0x1,
        DirectAddress = 0x2,
        LargeAddressing = 0x4,
        OffsetAddressing = 0x8,
        AccessPath = 0x10,
        Detailed = 0x20,
        MonitoringService = 0x40,
        POINTER_DEREF = 0x80,
        Monitoring2 = 0x200,
        OnlineChange = 0x400,
        Read = 0x800,
        ebsAdrExtSegadr = Addressing,
        ebsAdrNo = Detailed,
        ebsAdrDP = LargeAddressing,
        ebsAdrPA = OffsetAddressing,
        ebsAdrSh = AccessPath,
        ebsAdrService = MonitoringService,
        ebsAddrMonitoringService2 = Monitoring2,
        DEVICE_VAR = Addressing,
        REQUIRES_FB_ACCESS = MonitoringService,
        DEVITEM_PARAM = LargeAddressing,
        IOMAP_PARAM = OffsetAddressing,
        DEVICE_VAR_PROPERTY = AccessPath
    }
}
