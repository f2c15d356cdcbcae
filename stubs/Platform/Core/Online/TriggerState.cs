// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum TriggerState
    {
        TS_TRIGGERED,
        TS_IDLE,
        Full,
        Reached,
        Idle,
        Triggered,
        TRIGGER_RESET_FIRED,
        RECORDING,
        Okay,
        Triggering
    }
}
