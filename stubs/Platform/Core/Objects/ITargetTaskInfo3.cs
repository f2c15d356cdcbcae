// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo3 : PELTELOR.ElreVia.Core.ITargetTaskInfo2
    {
        int MaxTaskPriority { get; }

        PELTELOR.ElreVia.Core.Objects.IApplicationDefinedTask GetApplicationDefinedTask(string stTaskKey);
    }
}
