// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibrary
    {
        string DisplayName { get; }

        PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject ProjectInfo { get; }

        string Company { get; }

        System.Version Version { get; }

        string Title { get; }

        string[] Dependencies { get; }
    }
}
