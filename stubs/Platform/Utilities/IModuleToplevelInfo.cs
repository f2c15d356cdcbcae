// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleToplevelInfo
    {
        ICollection<IModuleCustomTaskInfo> CustomTasks { get; }

        string DefaultHome { get; }

        IModuleStandardTaskInfo GetStandardTaskinfo(EStandardTask low);
        string GVLName { get; }

        ICollection<string> Pragmas { get; }
    }
}
