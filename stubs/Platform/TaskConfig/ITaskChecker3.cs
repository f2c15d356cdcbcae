// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker3 : ITaskChecker2
    {
        bool ScanDurationUs(string st, out uint uiDuration);

        bool CheckSystemTick(string stInterval, string stIntervalUnit, uint uiSystemTickUs);

        bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMin, uint uiMax, uint uiModulo);
    }
}
