// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager9 : IManagedLibraryManager8
    {
        ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool bNewestVersionsOnly);
    }
}
