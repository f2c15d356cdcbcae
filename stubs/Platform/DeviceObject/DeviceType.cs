// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum DeviceType
    {
        ENIP,
        PNMaster,
        PNSlave,
        PNModule,
        PNSubmodule
    }
}
