// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IProfilerManager
    {
        PELTELOR.ElreVia.Core.IProfiler GetProfiler(object parentObjectGuid, int nProjectHandle);
    }
}
