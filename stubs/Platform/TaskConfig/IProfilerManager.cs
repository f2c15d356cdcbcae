// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IProfilerManager
    {
        IProfiler GetProfiler(object parentObjectGuid, int nProjectHandle);
    }
}
