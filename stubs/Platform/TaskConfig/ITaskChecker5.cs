// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskChecker5 : ITaskChecker4
    {
        bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMin, uint uiMax, uint uiModulo, out ulong ulInterval);
    }
}
