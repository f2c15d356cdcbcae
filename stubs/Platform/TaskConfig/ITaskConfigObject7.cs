// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject7 : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject6
    {
        System.Collections.Generic.IList<object> SystemEventList { get; }

        bool UseTaskGroups { get; }

        System.Collections.Generic.IList<System.Guid> ParentTasks { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TaskConfig.ITaskObject> Tasks { get; }

        object GetITargetTaskInfo();

        object GetTaskGroup(object taskGroup);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TaskConfig.ITaskGroup> GetTaskGroups();

        void SetTaskGroups(PELTELOR.ElreVia.TaskConfig.ITaskGroup[] arg0);

        PELTELOR.ElreVia.TaskConfig.ITaskGroup CreateTaskGroup();
    }
}
