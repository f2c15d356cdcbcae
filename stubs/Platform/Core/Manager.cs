// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.Core
{
    public class Manager
    {
        public static IHasAnnotation Package { get; set; }

        public static IPackageDesignerViewPresenter PackageDesignerViewPresenter { get; set; }

        public static IPackageDesignContext PackageDesignContext { get; set; }

        public static bool CheckDuplicateStringId(List<string> idList, out string error)
        {
            throw new NotImplementedException();
        }

        public static void SaveStreamToFile(object stream, string stFullPath)
        {
            throw new NotImplementedException();
        }

        public static TreeNode GetNodeByTag(object item, object nodes)
        {
            throw new NotImplementedException();
        }
    }
}
