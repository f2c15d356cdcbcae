// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo3 : ITargetTaskInfo2
    {
        int MaxTaskPriority { get; }

        IApplicationDefinedTask GetApplicationDefinedTask(string stTaskKey);
    }
}
