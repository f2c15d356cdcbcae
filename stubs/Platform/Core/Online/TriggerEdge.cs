// Stand-in for the platform's trigger edge of a trace packet (one byte on the wire).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum TriggerEdge : byte
    {
        None = 0,
        Changing,
        Falling,
        Rising
    }
}
