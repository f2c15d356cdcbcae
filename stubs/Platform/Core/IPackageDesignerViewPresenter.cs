// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.Core
{
    public interface IPackageDesignerViewPresenter
    {
        object GetParentPathStrings(object obj);

        string CreateFilePath(object item2, string stOriginFilename, object arg2, PackageDesignerFileOptions copy);

        string GetItemPath(object instance);

        string CreateFilePath(object instance, string stFileName, object arg2, PackageDesignerFileOptions arg3, bool arg4);
    }
}
