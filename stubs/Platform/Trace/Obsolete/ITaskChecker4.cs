// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Trace.Obsolete
{
    public interface ITaskChecker4 : PELTELOR.ElreVia.TaskConfig.ITaskChecker3
    {
        bool EvaluateTaskInterval(PELTELOR.ElreVia.TaskConfig.ITaskObject to, out System.TimeSpan ts, out string stRemark);

        bool HasKnownInterval(PELTELOR.ElreVia.TaskConfig.ITaskObject to);
    }
}
