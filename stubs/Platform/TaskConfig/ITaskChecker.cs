// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>Checks the values of the tasks of a task configuration.</summary>
    public interface ITaskChecker
    {
        bool CheckTaskName(string stName);

        bool CheckPOUName(string stName);

        bool CheckPriority(string stPriority, int nMin, int nMax);

        bool CheckEvent(string stEvent);

        bool CheckSensitivity(string stSensitivity);

        bool CheckInterval(string stInterval, string stIntervalUnit);
    }
}
