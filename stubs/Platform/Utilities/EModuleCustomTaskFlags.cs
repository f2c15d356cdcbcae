// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum EModuleCustomTaskFlags
    {
        SharedPointer,
        Shared,
        IoTask,
        UpdateIOImages,
        None,
        MOD_TASK_SHARED_OBJECT,
        MOD_TASK_OBJECT_BASE
    }
}
