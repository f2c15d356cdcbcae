// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// The markers a task group's core holds instead of a core number (0 and above); its callers
    /// tell the two apart by the sign.
    /// </summary>
    public enum TaskGroupType
    {
        TASK_GROUP_NOT_USABLE = -1,
        TASK_GROUP_ALL_CORES = -2,
        TASK_GROUP_CORE_MASK = -3
    }
}
