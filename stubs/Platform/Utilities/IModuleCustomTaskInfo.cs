// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleCustomTaskInfo
    {
        string MethodName { get; }

        byte Priority { get; }

        System.TimeSpan Interval { get; }

        PELTELOR.ElreVia.Utilities.EModuleCustomTaskFlags Flags { get; }
    }
}
