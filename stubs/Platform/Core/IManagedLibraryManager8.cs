// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager8 : IManagedLibraryManager7
    {
        int RepositoryCount { get; }

        event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

        event EventHandler<GlobalManagedLibraryEventArgs> Installed;

        IManagedLibraryRepository GetRepository(int userRepository);

        IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string displayName, out IManagedLibraryRepository temp);

        void EndCompoundOperation(IManagedLibraryRepository libraryRepository);

        bool IsInCompoundOperation(IManagedLibraryRepository libraryRepository);

        IManagedLibrary FindLibrary(string stLibDispName, out IManagedLibraryRepository managedLibRepo);

        void UninstallLibrary(IManagedLibraryRepository repository, IManagedLibrary library);

        IManagedLibrary GetLibrary(IManagedLibraryRepository repository, string displayName);

        void BeginCompoundOperation(IManagedLibraryRepository repos);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, object extractedLocalPath, bool arg2);

        string GetFilePath(IManagedLibrary library);
    }
}
