// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITimeStampFormat
    {
        object TIMEFORMAT_NONE { get; }

        object TIMEFORMAT_RTOS { get; }

        object TIMEFORMAT_100NS { get; }

        object TIMEFORMAT_UTC_MS { get; }

        object TIMEFORMAT_UTC { get; }
    }
}
