// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject2 : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject
    {
        PELTELOR.ElreVia.Core.Objects.ITargetTaskInfo GetITargetTaskInfo();
    }
}
