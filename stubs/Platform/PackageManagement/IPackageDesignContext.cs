// Stand-in for the platform's package interfaces: the context of the package designer.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageDesignContext
    {
        string CheckDirectory(object sender, string stFilename, PackageDesignerFileOptions option);

        int GetUniqueId();

        IPackage3 CreateNewPackage();

        bool CheckContraints(bool bShowValidMessage, TreeView packageTree);

        List<IElementFactory> CreateFactories();
    }
}
