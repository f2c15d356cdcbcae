// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        int RepositoryCount { get; }

        IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repository);

        IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository libRepo);

        string GetFilePath(IManagedLibrary library);

        bool CheckConsistency(string stRootFolder, out string[] messages);

        IManagedLibraryRepository[] GetAllRepositories();

        void RemoveRepository(IManagedLibraryRepository repository, bool bDestroy);

        IManagedLibrary GetLibrary(IManagedLibraryRepository repository, string stDisplayName);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, string stPath, bool bOverwrite);

        IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName);

        void UninstallLibrary(IManagedLibraryRepository repository, IManagedLibrary library);

        void MoveRepository(IManagedLibraryRepository repository, int nIndex);
        PELTELOR.ElreVia.Utilities.ILibraryProfileManager LibraryProfileMgr { get; }

        ILibraryDocumentationProvider DocumentationProvider { get; }

        IManagedLibrary[] GetAllLibraries(bool bAllVersions);
    }
}
