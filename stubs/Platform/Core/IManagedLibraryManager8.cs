// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager8 : IManagedLibraryManager7
    {
        event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

        event EventHandler<GlobalManagedLibraryEventArgs> Installed;

        IManagedLibraryRepository GetRepository(ERepositoryType type);

        void BeginCompoundOperation(IManagedLibraryRepository repository);

        void EndCompoundOperation(IManagedLibraryRepository repository);

        bool IsInCompoundOperation(IManagedLibraryRepository repository);

        IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string stDisplayName, out IManagedLibraryRepository repository);
    }
}
