// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public enum RealTimeFormatType
    {
        PURE_DATA,
        IDLE_WITH_ZERO_LENGTH_PACKET,
        HEARTBEAT,
        RUN_IDLE_32BIT
    }
}
