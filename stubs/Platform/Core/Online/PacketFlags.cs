// Stand-in for the platform's flags of a trace packet (a 32-bit value on the wire). The parts name
// one flag in several spellings; those names are aliases of one value. Without the microseconds
// flag the time stamps are milliseconds.
namespace PELTELOR.ElreVia.Core.Online
{
    [System.Flags]
    public enum PacketFlags
    {
        NONE = 0,
        None = NONE,
        USEMICROSECONDS = 0x1,
        AUTOSTART = 0x2,
        UseCondition = 0x4,
        PacketClearAfterDownload = 0x8,
        PacketDownload = 0x10,
        TIMEBASE_CYCLE_US = 0x20,
        TIMEBASE_CYCLE_MS = 0x40,
        PF_MS = USEMICROSECONDS,
        MicroSeconds = USEMICROSECONDS,
        USEC = USEMICROSECONDS,
        BT_USE_USEC = USEMICROSECONDS,
        Timestamp_US = USEMICROSECONDS,
        ValuesAsMicroseconds = USEMICROSECONDS,
        PF_NS = NONE,
        MSEC = NONE,
        BT_USE_MSEC = NONE,
        Timestamp_MS = NONE,
        ValuesAsMilliseconds = NONE,
        Autostart = AUTOSTART,
        PF_STARTDOWN = AUTOSTART,
        BT_AUTOSTART = AUTOSTART,
        RecordConditionActive = UseCondition,
        PF_TRIGGERCONDITION = UseCondition,
        USE_CONDITION = UseCondition
    }
}
