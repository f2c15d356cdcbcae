// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Manager
    {
        public static PELTELOR.ElreVia.PackageManagement.Properties.IHasAnnotation Package { get; set; }

        public static PELTELOR.ElreVia.Core.IPackageDesignerViewPresenter PackageDesignerViewPresenter { get; set; }

        public static PELTELOR.ElreVia.Core.IPackageDesignContext PackageDesignContext { get; set; }

        public static bool CheckDuplicateStringId(System.Collections.Generic.List<string> idList, out string error)
        {
            throw new System.NotImplementedException();
        }

        public static void SaveStreamToFile(object stream, string stFullPath)
        {
            throw new System.NotImplementedException();
        }

        public static System.Windows.Forms.TreeNode GetNodeByTag(object item, object nodes)
        {
            throw new System.NotImplementedException();
        }
    }
}
