// Stand-in for the platform's trigger edge of a trace packet (one byte on the wire). The parts name
// the same edges differently; the other names are aliases of the same values.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum TriggerEdge : byte
    {
        None = 0,
        Changing,
        Falling,
        Rising,
        Level,
        Both = Changing,
        Negative = Falling,
        Fall = Falling,
        Positive = Rising,
        Rise = Rising,
        Raising = Rising,
        UsePositiveEdge = Rising
    }
}
