// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum EModuleStandardTaskFlags
    {
        Generate,
        TaskNameAssignmentLocked,
        TaskOptional,
        TaskFixed,
        IoTask,
        CreateIfMissing,
        ReadOnly,
        UpdateIOImages,
        None,
        MOD_TASK_SHARE_IO
    }
}
