// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker5 : PELTELOR.ElreVia.Trace.Obsolete.ITaskChecker4
    {
        bool CheckInterval(string arg0, string arg1, uint uiMin, uint uiMax, uint uiModulo, out ulong ulInterval);
    }
}
