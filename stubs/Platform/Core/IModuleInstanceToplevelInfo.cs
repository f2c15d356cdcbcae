// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core
{
    public interface IModuleInstanceToplevelInfo
    {
        string HomeLocation { get; }

        string GetTaskName(EStandardTask t);
    }
}
