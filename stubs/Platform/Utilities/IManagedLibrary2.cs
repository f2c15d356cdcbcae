// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IManagedLibrary2 : PELTELOR.ElreVia.LibManObject.IManagedLibrary
    {
        string DisplayName { get; }

        System.Guid[] CategoryIds { get; }

        System.Version Version { get; }

        string Company { get; }

        string Title { get; }
    }
}
