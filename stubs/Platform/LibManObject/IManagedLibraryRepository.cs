// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryRepository
    {
        event PELTELOR.ElreVia.LibManObject.ManagedLibraryEventHandler Uninstalled;

        event PELTELOR.ElreVia.LibManObject.ManagedLibraryEventHandler Installed;

        string Name { get; }

        string RootFolder { get; }

        bool Editable { get; }
    }
}
