// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum PacketFlags
    {
        USEMICROSECONDS,
        AUTOSTART,
        RecordConditionActive,
        Autostart,
        ValuesAsMilliseconds,
        ValuesAsMicroseconds,
        PacketClearAfterDownload,
        PacketDownload,
        PF_MS,
        PF_NS,
        PF_STARTDOWN,
        PF_TRIGGERCONDITION,
        UseCondition,
        MicroSeconds,
        MSEC,
        USEC,
        NONE,
        TIMEBASE_CYCLE_US,
        TIMEBASE_CYCLE_MS,
        USE_CONDITION,
        BT_AUTOSTART,
        BT_USE_MSEC,
        BT_USE_USEC,
        Timestamp_US,
        Timestamp_MS
    }
}
