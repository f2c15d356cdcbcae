// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        int RepositoryCount { get; }

        PELTELOR.ElreVia.LibManObject.IManagedLibrary FindLibrary(string reqLib, out PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository rep);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.IManagedLibrary> GetAllLibraries(object libRepo);

        string GetFilePath(PELTELOR.ElreVia.LibManObject.IManagedLibrary lib);

        bool CheckConsistency(string stRootFolder, out string[] errorMessages);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository> GetAllRepositories();

        void RemoveRepository(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository sourceLibRepo, bool bDestroy);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary GetLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository sourceLibRepo, string lib);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary InstallLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository sourceLibRepo, string libPath, bool arg2);

        PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository InsertRepository(int repositoryCount, string stSourceRepoPath, string stName);

        void UninstallLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos, PELTELOR.ElreVia.LibManObject.IManagedLibrary lib);

        void MoveRepository(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos, int nIndex);
        object LibraryProfileMgr { get; }

        object DocumentationProvider { get; }

        PELTELOR.ElreVia.LibManObject.IManagedLibrary FindLibrary(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, string newEffectiveResolution, out PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository effectiveRepos);
    }
}
