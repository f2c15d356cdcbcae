// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager11 : PELTELOR.ElreVia.Core.IManagedLibraryManager10
    {
        PELTELOR.ElreVia.Utilities.ILibraryProfileManager LibraryProfileMgr { get; }

        object DocumentationProvider { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.IManagedLibrary> GetAllLibraries(object repos);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository> GetAllRepositories();

        PELTELOR.ElreVia.LibManObject.IManagedLibrary FindLibrary(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, string stResolution, out PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository effectiveRepos);

        string GetFilePath(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary FindLibrary(string displayName, out PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository rep);

        string GetFilePath(PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary, bool arg1);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary InstallLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos, string stLibraryDestination, object queryOverwrite);

        void EndCompoundOperation(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository);

        void UninstallLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository, PELTELOR.ElreVia.LibManObject.IManagedLibrary library);

        void BeginCompoundOperation(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository);

        bool IsInCompoundOperation(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repo);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary GetLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repo, string stLibName);

        PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository GetRepository(int workspace);

        PELTELOR.ElreVia.ProjectInfoObject.ILibraryCategory GetLibraryCategory(System.Guid parentCategoryId);
    }
}
