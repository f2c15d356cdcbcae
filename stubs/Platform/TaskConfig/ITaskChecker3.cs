// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker3 : ITaskChecker2
    {
        bool ScanDurationUs(string systemTick, out uint systemtickus);

        bool CheckSystemTick(string arg0, string arg1, uint uiSystemTickUs);

        bool CheckInterval(string arg0, string arg1, uint uiMin, uint uiMax, uint uiModulo);
    }
}
