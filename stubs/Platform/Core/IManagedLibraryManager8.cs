// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager8 : PELTELOR.ElreVia.Core.IManagedLibraryManager7
    {
        int RepositoryCount { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.GlobalManagedLibraryEventArgs> Uninstalled;

        event System.EventHandler<PELTELOR.ElreVia.Core.GlobalManagedLibraryEventArgs> Installed;

        PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository GetRepository(int userRepository);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary FindLibrary(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, string displayName, out PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository temp);

        void EndCompoundOperation(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository libraryRepository);

        bool IsInCompoundOperation(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository libraryRepository);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary FindLibrary(string stLibDispName, out PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository managedLibRepo);

        void UninstallLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository, PELTELOR.ElreVia.LibManObject.IManagedLibrary library);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary GetLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository, string displayName);

        void BeginCompoundOperation(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary InstallLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository, object extractedLocalPath, bool arg2);

        string GetFilePath(PELTELOR.ElreVia.LibManObject.IManagedLibrary library);
    }
}
