// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker4 : ITaskChecker3
    {
        bool EvaluateTaskInterval(ITaskObject to, out TimeSpan ts, out string stRemark);

        bool HasKnownInterval(ITaskObject to);
    }
}
