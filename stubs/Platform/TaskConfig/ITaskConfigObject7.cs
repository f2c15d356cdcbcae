// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject7 : ITaskConfigObject6
    {
        bool UseTaskGroups { get; }

        ITaskGroup GetTaskGroup(string stGroupname);

        ITaskGroup[] GetTaskGroups();

        void SetTaskGroups(ITaskGroup[] taskGroups);

        ITaskGroup CreateTaskGroup();
    }
}
