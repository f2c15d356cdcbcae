// Stand-in for the platform's trigger flags of a trace packet (a 32-bit value on the wire). The parts
// name the flag that switches the trigger on differently; those names are aliases of one value.
namespace PELTELOR.ElreVia.Core.Online
{
    [System.Flags]
    public enum TriggerFlags : uint
    {
        None = 0,
        ActivateTrigger = 0x1,
        Signed = 0x2,
        HasPrimaryPosition = 0x8,
        UseTrigger = ActivateTrigger,
        EnableTrigger = ActivateTrigger,
        Enabled = ActivateTrigger,
        Defined = ActivateTrigger,
        Activated = ActivateTrigger,
        Trigger = ActivateTrigger,
        TRIGGER_ENABLED = ActivateTrigger,
        TF_AUTSTART = ActivateTrigger,
        WaitForTrigger = ActivateTrigger,
        TF_NONE = None,
        TF_TRIGGERTAG = HasPrimaryPosition
    }
}
