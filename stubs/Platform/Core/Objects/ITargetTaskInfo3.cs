// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo3 : ITargetTaskInfo2
    {

        IApplicationDefinedTask GetApplicationDefinedTask(string stTaskKey);
    }
}
