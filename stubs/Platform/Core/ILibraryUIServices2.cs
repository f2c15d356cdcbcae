// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryUIServices2 : PELTELOR.ElreVia.Core.ILibraryUIServices
    {
        bool ExportLibrary(System.Windows.Forms.IWin32Window owner, PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary ConvertAndInstallLibrary(System.Windows.Forms.IWin32Window owner, PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos, string stPath, System.Guid converterFactoryGuid);
    }
}
