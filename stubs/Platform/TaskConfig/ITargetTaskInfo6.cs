// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITargetTaskInfo6 : PELTELOR.ElreVia.Core.Objects.ITargetTaskInfo5
    {
        System.Collections.Generic.ICollection<string> SystemEventLibraries { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.TaskConfig.ISysEvent> SystemEventList { get; }
    }
}
