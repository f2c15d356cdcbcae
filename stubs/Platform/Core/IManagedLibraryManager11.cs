// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager11 : IManagedLibraryManager10
    {
        ILibraryProfileManager LibraryProfileMgr { get; }

        object DocumentationProvider { get; }

        IEnumerable<IManagedLibrary> GetAllLibraries(object repos);

        IEnumerable<IManagedLibraryRepository> GetAllRepositories();

        IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string stResolution, out IManagedLibraryRepository effectiveRepos);

        string GetFilePath(IManagedLibrary effectiveResolution);

        IManagedLibrary FindLibrary(string displayName, out IManagedLibraryRepository rep);

        string GetFilePath(IManagedLibrary managedLibrary, bool arg1);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stLibraryDestination, object queryOverwrite);

        void EndCompoundOperation(IManagedLibraryRepository repository);

        void UninstallLibrary(IManagedLibraryRepository repository, IManagedLibrary library);

        void BeginCompoundOperation(IManagedLibraryRepository repository);

        bool IsInCompoundOperation(IManagedLibraryRepository repo);

        IManagedLibrary GetLibrary(IManagedLibraryRepository repo, string stLibName);

        IManagedLibraryRepository GetRepository(int workspace);

        ILibraryCategory GetLibraryCategory(Guid parentCategoryId);
    }
}
