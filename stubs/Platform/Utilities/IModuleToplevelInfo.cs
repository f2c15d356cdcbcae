// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleToplevelInfo
    {
        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleCustomTaskInfo> CustomTasks { get; }

        string DefaultHome { get; }

        PELTELOR.ElreVia.Utilities.IModuleStandardTaskInfo GetStandardTaskinfo(PELTELOR.ElreVia.Composer.EStandardTask low);
        string GVLName { get; }

        System.Collections.Generic.ICollection<string> Pragmas { get; }
    }
}
