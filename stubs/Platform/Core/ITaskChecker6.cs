// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core
{
    public interface ITaskChecker6 : ITaskChecker5
    {
    }
}
