// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryRepository
    {
        event ManagedLibraryEventHandler Uninstalled;

        event ManagedLibraryEventHandler Installed;

        string Name { get; }

        string RootFolder { get; }

        bool Editable { get; }
    }
}
