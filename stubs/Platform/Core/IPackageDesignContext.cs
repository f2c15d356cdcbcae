// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageDesignContext
    {
        string CheckDirectory(object sender, string stFilename, PELTELOR.ElreVia.Controls.PackageDesignerFileOptions link);

        int GetUniqueId();

        PELTELOR.ElreVia.PackageManagement.IPackage3 CreateNewPackage();

        bool CheckContraints(bool bShowValidMessage, System.Windows.Forms.TreeView packageTree);

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.IElementFactory> CreateFactories();
    }
}
