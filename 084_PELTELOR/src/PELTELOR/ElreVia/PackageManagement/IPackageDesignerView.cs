/*
 * Defines what a package designer window must offer its presenter. The view raises events for file
 * work (open, save zipped or unzipped, import from an archive), for tree edits (copy, cut, paste,
 * delete), and for checks, factory creation, install and uninstall. It also exposes the tree,
 * property grid, string and file table controls, dirty-state calls and button flags, which the
 * presenter reads and sets after handling each event.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
    internal interface IPackageDesignerView : IView
    {
        string PackageName { get; set; }
        void PerformNewPackage();
        event FileOperationEventHandler SavePackage;
        event FileOperationEventHandler SavePackageUnzipped;
        event EventHandler CheckPackage;
        event EventHandler NewPackage;
        event EventHandler CreateFactories;
        event EventHandler DeleteNode;
        event EventHandler DisplayContextMenu;
        event FileOperationEventHandler OpenPackage;
        event EventHandler TreeViewNodeCopy;
        event EventHandler TreeViewNodePaste;
        event EventHandler TreeViewNodeCut;
        event EventHandler TreeViewNodeDelete;
        event EventHandler InstallPackage;
        event EventHandler UninstallPackage;
        event FileOperationEventHandler ArchiveToPackage;

        PropertyGrid PropertyGrid { get; }
        System.Windows.Forms.TreeNode TreeViewSelectedNode { get; set; }
        void SetDirty();
        void ResetDirty();
        void Initialize();
        IElementFactory[] Factories { get; set; }
        bool InstallButtonEnabled { get; set; }
        bool UninstallButtonEnabled { get; set; }
        TableControl StringTableControl { get; set; }
        TableControl FileTableControl { get; set; }
        TreeView Tree { get; }
    }
}
