// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    public interface ITaskConfigUtilities2 : ITaskConfigUtilities
    {
        void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways, bool bCreateTaskConfigIfNotFound);
    }
}
