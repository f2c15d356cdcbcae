// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        int RepositoryCount { get; }

        IManagedLibraryRepository[] GetAllRepositories();

        IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName);

        void RemoveRepository(IManagedLibraryRepository repository, bool bDestroy);

        void MoveRepository(IManagedLibraryRepository repository, int nIndex);

        IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repository);

        IManagedLibrary[] GetAllLibraries(bool bAllVersions);

        IManagedLibrary GetLibrary(IManagedLibraryRepository repository, string stDisplayName);

        IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repository);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, string stPath, bool bOverwrite);

        void UninstallLibrary(IManagedLibraryRepository repository, IManagedLibrary library);

        string GetFilePath(IManagedLibrary library);

        bool CheckConsistency(string stRootFolder, out string[] messages);

        PELTELOR.ElreVia.Utilities.ILibraryProfileManager LibraryProfileMgr { get; }

        ILibraryDocumentationProvider DocumentationProvider { get; }
    }
}
