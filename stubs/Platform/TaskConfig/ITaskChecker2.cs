// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker2 : ITaskChecker
    {
        bool CheckTaskName(string stName, out string stMessage);
    }
}
