// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Trace.Obsolete;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker5 : ITaskChecker4
    {
        bool CheckInterval(string arg0, string arg1, uint uiMin, uint uiMax, uint uiModulo, out ulong ulInterval);
    }
}
