// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEL6900StatusIndex
    {
        object SFU_STAT_TIMESTAMP { get; }

        object SFU_STAT_USERVERSION { get; }

        object SFU_STAT_VERSIONCNTL { get; }

        object SFU_STAT_REDUCE { get; }

        object SFU_STAT_LOG { get; }
    }
}
