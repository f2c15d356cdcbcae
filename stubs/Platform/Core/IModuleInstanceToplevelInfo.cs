// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core
{
    public interface IModuleInstanceToplevelInfo
    {
        string HomeLocation { get; }

        string GetTaskName(EStandardTask t);
        string DefaultHome { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IModuleCustomTaskInfo> CustomTasks { get; }

        object GVLName { get; }

        System.Collections.Generic.IEnumerable<object> Pragmas { get; }

        PELTELOR.ElreVia.Utilities.IModuleStandardTaskInfo GetStandardTaskinfo(PELTELOR.ElreVia.Composer.EStandardTask eTask);
    }
}
