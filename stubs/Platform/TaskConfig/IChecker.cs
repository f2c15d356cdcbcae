// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IChecker
    {
        bool CheckPriority(string arg0, object minTaskPriority, int maxTaskPriority);
    }
}
