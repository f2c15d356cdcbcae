// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Core
{
    public interface IPackageDesignContext
    {
        string CheckDirectory(object sender, string stFilename, PackageDesignerFileOptions link);

        int GetUniqueId();

        IPackage3 CreateNewPackage();

        bool CheckContraints(bool bShowValidMessage, TreeView packageTree);

        List<IElementFactory> CreateFactories();
    }
}
