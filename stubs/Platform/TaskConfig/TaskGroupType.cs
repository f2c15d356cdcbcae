// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public enum TaskGroupType
    {
        TASK_GROUP_NOT_USABLE,
        TASK_GROUP_ALL_CORES,
        TASK_GROUP_CORE_MASK
    }
}
