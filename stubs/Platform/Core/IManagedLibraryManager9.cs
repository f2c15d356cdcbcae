// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager9 : PELTELOR.ElreVia.Core.IManagedLibraryManager8
    {
        PELTELOR.ElreVia.Core.ILibraryBrowser GetLibraryBrowser(PELTELOR.ElreVia.Core.IProgressCallback arg0, bool arg1);
    }
}
