// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryUIServices
    {
        string SelectLibrary(System.Windows.Forms.IWin32Window owner, string stCaption, string stDescription);

        PELTELOR.ElreVia.LibManObject.IManagedLibrary ConvertAndInstallLibrary(System.Windows.Forms.IWin32Window owner, PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repos, string stPath, System.Guid converterFactoryGuid);
    }
}
