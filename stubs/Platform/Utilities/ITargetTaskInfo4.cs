// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITargetTaskInfo4 : ITargetTaskInfo3
    {
        bool SupportExtendedWatchdog { get; }

        string SystemTick { get; }

        uint CycleTimeMax { get; }

        uint CycleTimeMin { get; }
    }
}
