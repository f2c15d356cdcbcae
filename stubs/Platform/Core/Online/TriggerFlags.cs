// Stand-in for the platform's trigger flags of a trace packet (a 32-bit value on the wire).
namespace PELTELOR.ElreVia.Core.Online
{
    [System.Flags]
    public enum TriggerFlags : uint
    {
        None = 0,
        ActivateTrigger = 0x1,
        Signed = 0x2,
        UseTrigger = 0x4
    }
}
