// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum TimeFormat
    {
        SystemTime,
        SystemTimeMs,
        TimeUs,
        TimeMs,
        TimeNs,
        _UTC,
        UtcMilliSeconds,
        _100ns,
        NotDefined
    }
}
