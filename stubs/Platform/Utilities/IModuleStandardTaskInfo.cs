// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleStandardTaskInfo
    {
        EModuleStandardTaskFlags Flags { get; }

        string Description { get; }

        string Name { get; }
    }
}
