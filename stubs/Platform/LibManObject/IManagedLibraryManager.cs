// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        int RepositoryCount { get; }

        IManagedLibrary FindLibrary(string reqLib, out IManagedLibraryRepository rep);

        IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository libRepo);

        string GetFilePath(IManagedLibrary lib);

        bool CheckConsistency(string stRootFolder, out string[] errorMessages);

        IEnumerable<IManagedLibraryRepository> GetAllRepositories();

        void RemoveRepository(IManagedLibraryRepository sourceLibRepo, bool bDestroy);

        IManagedLibrary GetLibrary(IManagedLibraryRepository sourceLibRepo, string lib);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository sourceLibRepo, string libPath, bool arg2);

        IManagedLibraryRepository InsertRepository(int repositoryCount, string stSourceRepoPath, string stName);

        void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary lib);

        void MoveRepository(IManagedLibraryRepository repos, int nIndex);
        PELTELOR.ElreVia.Utilities.ILibraryProfileManager LibraryProfileMgr { get; }

        ILibraryDocumentationProvider DocumentationProvider { get; }

        IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string newEffectiveResolution, out IManagedLibraryRepository effectiveRepos);
    }
}
