// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager8 : IManagedLibraryManager7
    {

        event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

        event EventHandler<GlobalManagedLibraryEventArgs> Installed;

        IManagedLibraryRepository GetRepository(int userRepository);

        void EndCompoundOperation(IManagedLibraryRepository libraryRepository);

        bool IsInCompoundOperation(IManagedLibraryRepository libraryRepository);

        void BeginCompoundOperation(IManagedLibraryRepository repos);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, object extractedLocalPath, bool arg2);
    }
}
