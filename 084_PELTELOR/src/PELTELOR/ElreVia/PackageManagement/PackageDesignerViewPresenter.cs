/*
 * Acts as the presenter for the package designer window. It turns view events into changes on the
 * package shared through Manager.Package and on the tree nodes that mirror that package. Each
 * node's Tag holds the object it shows, and node texts also serve as folder names:
 * GetParentPathStrings, GetPackagePath and CreateFilePath build on-disk locations by walking node
 * parents. Opening or creating a package rebuilds the tree, and opening can move files into the
 * folder layout the tree implies after asking the user once. PathChanged and CultureChanged
 * handlers keep files, libraries and profile-change items in step as items are edited, and install
 * or uninstall goes through a stored installation context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Keeps the per-view state: the clipboard node, the install state, the loading flag and the
    /// one-time answer about adjusting folders. The package itself lives in Manager.Package, so
    /// helper code reached through Manager works on the same object as this presenter.
    /// </summary>
    internal class PackageDesignerViewPresenter
    {
        #region Fields

        /// <summary>
        /// The view whose events are subscribed in the constructor; every tree, grid and prompt
        /// operation goes through it.
        /// </summary>
        private IPackageDesignerView _view;
        /// <summary>
        /// Design context created once in the constructor and also published on Manager; it
        /// supplies factories, constraint checks, new packages and the target folder for each file
        /// through CheckDirectory.
        /// </summary>
        private IPackageDesignContext _context;
        /// <summary>
        /// Set when a package is opened and found installed, or after a successful install; cleared
        /// when a new package is created. Uninstall does nothing while it is null.
        /// </summary>
        private IPackageInstallationContext _installationContext;
        /// <summary>
        /// One font instance shared by every tree node and context menu entry this presenter
        /// creates.
        /// </summary>
        readonly System.Drawing.Font _font = new System.Drawing.Font("Tahoma", 8.25f);
        /// <summary>
        /// Tri-state answer to the "adjust package folders" prompt. Null means the user has not
        /// been asked since the last open, so LoadFileTable and CreateComponentTree prompt at most
        /// once between them and then reuse the answer.
        /// </summary>
        private bool? _bAdaptPackageDirectories;
        /// <summary>
        /// Mirrors whether the current package is installed; SetInstallButtonsEnabled turns it into
        /// the enabled state of the Install and Uninstall buttons.
        /// </summary>
        private bool _bIsPackageInstalled;
        /// <summary>
        /// True while OnViewOpenPackage runs. Item_PathChanged checks it so that loading a package
        /// raises neither the profile-change prompt for plug-ins nor the library prompt for device
        /// descriptions.
        /// </summary>
        private bool _bLoadingPackage;
        /// <summary>
        /// Clipboard for copy and cut. It holds a clone taken at copy time, and Paste clones it
        /// again, so later edits to the original node do not reach the clipboard and each paste
        /// gives a separate copy.
        /// </summary>
        private TreeNode _nodeToCopy;
        /// <summary>
        /// Top-level folders whose files CreateComponentTree copied into the tree-derived layout.
        /// CreatePackageTree deletes every folder listed here once the whole tree is built.
        /// </summary>
        private LList<string> _convertedDirectories = new LList<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// The design context is created before any handler is attached, so every event handler can
        /// rely on _context being set. Manager.PackageDesignContext gets the same instance through
        /// a cast that needs the engine to return a PackageDesignContext; otherwise the cast
        /// throws.
        /// </summary>
        internal PackageDesignerViewPresenter(IPackageDesignerView view)
        {
            _view = view;

            _context = APEnvironment.PackageEngine.CreatePackageDesignContext();
            Manager.PackageDesignContext = (PackageDesignContext)_context;

            // Each view event is mapped to exactly one handler here; the view is expected to raise
            // them only after construction.
            _view.SavePackage += OnViewSavePackage;
            _view.SavePackageUnzipped += OnViewSavePackageUnzipped;
            _view.CheckPackage += OnViewCheckPackage;
            _view.NewPackage += OnViewNewPackage;
            _view.CreateFactories += OnViewCreateFactories;
            _view.DeleteNode += OnViewDeleteNode;
            _view.DisplayContextMenu += OnViewDisplayContextMenu;
            _view.OpenPackage += OnViewOpenPackage;
            _view.TreeViewNodeCopy += OnTreeViewNodeCopy;
            _view.TreeViewNodePaste += OnTreeViewNodePaste;
            _view.TreeViewNodeCut += OnTreeViewNodeCut;
            _view.TreeViewNodeDelete += OnTreeViewNodeDelete;
            _view.InstallPackage += OnInstallPackage;
            _view.UninstallPackage += OnUninstallPackage;
            _view.ArchiveToPackage += OnArchiveToPackage;
            // The resolver only returns an assembly already loaded in the domain whose full name
            // matches the request exactly, and returns null for anything else so normal resolution
            // failure proceeds.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Shares SavePackage with the zipped save and differs only by passing false, which copies
        /// the package folder instead of zipping it.
        /// </summary>
        private void OnViewSavePackageUnzipped(object sender, FileEventArgs e)
        {
            SavePackage(e.Filename, false);
        }

        /// <summary>
        /// Returns the first component, searching nested components too, whose Items contain the
        /// given device description. Returns null when no component holds it.
        /// </summary>
        private Component FindComponent(IDeviceDescriptionItem devdesc)
        {
            Component component = null;

            var components = Manager.Package.GetComponentsRecursively();
            foreach (var item in components)
            {
                if (item.Items.Contains(devdesc))
                    return item as Component;
            }

            return component;
        }

        /// <summary>
        /// Add childs from converter to given item
        /// </summary>
        /// <param name="item">DeviceDescription item which already added on the package</param>
        public void AddForeignDeviceDescriptions(IDeviceDescriptionConverter converter, IItem item, string stOriginFilename)
        {
            // Only device description items are handled; any other item makes the method return
            // without writing files. Later lines cast the item to DeviceDescriptionItem, so it
            // must be that concrete class.
            if (!(item is IDeviceDescriptionItem))
                return;

            // The converter may yield several descriptions from one foreign file. Index 0 fills
            // the item passed in; every later index gets a new DeviceDescriptionItem placed next
            // to it in the tree and in the same component.
            for (int i = 0; i < converter.DeviceDescriptionCount; i++)
            {
                // The converter writes description i into ms. A second stream is then built over
                // those bytes, with the current position as the length, and that second stream is
                // what gets saved.
                ChunkedMemoryStream ms = new ChunkedMemoryStream();
                converter.GetDeviceDescription(i, ms);
                var stream = new ChunkedMemoryStream(ms.ToArray(), 0, (int)ms.Position);

                FileInfo fileinfo = new FileInfo(stOriginFilename);

                string stPath;
                if (i == 0)
                {
                    // CreateFilePath with Copy picks the item's package folder, and only its
                    // directory part is kept. The untouched origin file is copied into that folder
                    // beside the generated description.
                    stPath = System.IO.Path.GetDirectoryName(Manager.PackageDesignerViewPresenter.CreateFilePath(item, stOriginFilename, null, PackageDesignerFileOptions.Copy));
                    DirectoryOperation.FileCopy(stOriginFilename, System.IO.Path.Combine(stPath, System.IO.Path.GetFileName(stOriginFilename)));

                    // The origin file's extension is replaced by the index suffix. For example,
                    // "Foo.xml" with i = 1 becomes "Foo-1.devdesc.xml".
                    string stFullPath = System.IO.Path.Combine(stPath, System.IO.Path.GetFileNameWithoutExtension(fileinfo.Name) + "-" + i.ToString() + ".devdesc.xml");
                    Manager.SaveStreamToFile(stream, stFullPath);

                    // HandleDeviceDescription returns the final location, which becomes the item's
                    // path. AddDeviceDescriptionsLibraries may then prompt the user to add the
                    // libraries the description needs.
                    string stNewPath = Common.HandleDeviceDescription(stFullPath, item);
                    (item as DeviceDescriptionItem).Path = new PackagePath(stNewPath, false);
                    AddDeviceDescriptionsLibraries(item as DeviceDescriptionItem);
                }
                else if (i > 0)
                {
                    // The new item's node goes under the parent of the original item's node, so it
                    // becomes a sibling. This needs the original item to already have a node in
                    // the tree.
                    DeviceDescriptionItem newItem = new DeviceDescriptionItem();
                    var newNode = CreateTreeNode(newItem, newItem.Kind.ToString().Replace("Item", ""));
                    AddObjectToTree(Manager.GetNodeByTag(item, _view.Tree.Nodes).Parent, newNode, null);

                    // Same steps as index 0, but for the new item. Because the file name carries
                    // the index, "Foo.xml" produces "Foo-0.devdesc.xml", "Foo-1.devdesc.xml" and
                    // so on in the chosen folder.
                    stPath = System.IO.Path.GetDirectoryName(Manager.PackageDesignerViewPresenter.CreateFilePath(newItem, stOriginFilename, null, PackageDesignerFileOptions.Copy));
                    DirectoryOperation.FileCopy(stOriginFilename, System.IO.Path.Combine(stPath, System.IO.Path.GetFileName(stOriginFilename)));

                    string stFullPath = System.IO.Path.Combine(stPath, System.IO.Path.GetFileNameWithoutExtension(fileinfo.Name) + "-" + i.ToString() + ".devdesc.xml");
                    Manager.SaveStreamToFile(stream, stFullPath);

                    string stNewPath = Common.HandleDeviceDescription(stFullPath, newItem);
                    newItem.Path = new PackagePath(stNewPath, false);
                    // The handler is attached only after the path is set, so the assignment just
                    // above does not run Item_PathChanged for this new item.
                    newItem.PathChanged += Item_PathChanged;

                    // The new item joins the component that owns the original item; if none is
                    // found, it exists only in the tree.
                    Component component = FindComponent(item as IDeviceDescriptionItem);
                    if (component != null)
                    {
                        component.AddObject(newItem);
                    }

                    AddDeviceDescriptionsLibraries(newItem);
                }

                // The scratch stream is closed at the end of every iteration, after its bytes have
                // been saved.
                ms.Close();
            }
        }
        
        /// <summary>
        /// Imports items from a project archive into the component selected in the tree. The
        /// archive index is read first. Then, for each entry, the file is reopened and the entry's
        /// content extracted. Its category decides the item kind and a target path under the
        /// package base directory. The file is written, an item and node are created, and device
        /// descriptions and visualisation styles are unzipped in place.
        /// </summary>
        private void OnArchiveToPackage(object sender, FileEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // An access-denied error while opening the archive is rethrown as an exception
            // carrying the resource message; other errors go out unchanged.
            AuthFileStream stream;
            try
            {
                stream = new AuthFileStream(e.Filename, FileMode.Open);
            }
            catch (UnauthorizedAccessException)
            {
                throw new Exception(Resources.ErrorFileCouldNotBeAccessed);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            IProjectArchiveService4 prjArchiveService = APEnvironment.CreateProjectArchiveService();
            string profileName;
            IEnumerable<string> textualContentIds = null;
            IEnumerable<IProjectArchiveItem> itemIds = null;
            string metaData;

            // LoadArchiveFile gives the list of entries. The stream is closed right away because
            // the loop below reopens the file for each entry.
            prjArchiveService.LoadArchiveFile(stream, out profileName, out itemIds, out textualContentIds, out metaData);
            stream.Close();
            stream = null;

            Stream aStream = null;
            ItemKind itemKind;
            // The four categories are created once and compared by name, ignoring case. A category
            // that comes back null disables its branch, and entries of that category fall through
            // to the skip branch.
            IProjectArchiveCategory libProfileProjArchiveCategory = APEnvironment.CreateLibraryProfileProjectArchiveCategory();
            IProjectArchiveCategory libProjArchiveCategory = APEnvironment.CreateReferencedLibrariesProjectArchiveCategory();
            IProjectArchiveCategory devDescProjArchiveCategory = APEnvironment.CreateReferencedDevicesProjectArchiveCategory();
            IProjectArchiveCategory visuStyleProjArchiveCategory = APEnvironment.CreateReferencedVisuStylesProjectArchiveCategory();

            foreach (IProjectArchiveItem projectArchiveItem in itemIds)
            {
                // A fresh stream is opened for every entry because GetArchiveItemContent reads
                // from it. Entries without content are skipped after closing it.
                stream = new AuthFileStream(e.Filename, FileMode.Open);
                //archivestream of the item
                prjArchiveService.GetArchiveItemContent(projectArchiveItem, stream, out aStream);
                if (aStream == null)
                {
                    stream.Close();
                    continue;
                }

                string path = null;

                // Library profiles are named from the display name plus ".libraryprofile".
                if (libProfileProjArchiveCategory != null && projectArchiveItem.Category.Name.Equals(libProfileProjArchiveCategory.Name, StringComparison.OrdinalIgnoreCase))
                {
                    path = projectArchiveItem.Category.GetArchiveItemDisplayName(projectArchiveItem.Id);
                    path += ".libraryprofile";
                    itemKind = ItemKind.LibraryProfileItem;
                }
                else if (libProjArchiveCategory != null && projectArchiveItem.Category.Name.Equals(libProjArchiveCategory.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Libraries use what remains of the Id after its display name is removed,
                    // trimmed of spaces.
                    path = projectArchiveItem.Id.Replace(projectArchiveItem.Category.GetArchiveItemDisplayName(projectArchiveItem.Id), "").Trim();
                    itemKind = ItemKind.LibraryItem;
                }
                else if (devDescProjArchiveCategory != null && projectArchiveItem.Category.Name.Equals(devDescProjArchiveCategory.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Device descriptions use the trimmed display name plus ".zip". With the
                    // slashes stripped, the zip lands directly in the base directory.
                    path = projectArchiveItem.Category.GetArchiveItemDisplayName(projectArchiveItem.Id).Trim() + ".zip";
                    //Major bug: At the Device description files there are random gaps in between the folder-names in the project.xarch file
                    path = path.Replace("/", "");
                    itemKind = ItemKind.DeviceDescriptionItem;
                }
                else if (visuStyleProjArchiveCategory != null && projectArchiveItem.Category.Name.Equals(visuStyleProjArchiveCategory.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Visualisation styles use the trimmed display name plus ".zip"; their slashes
                    // are kept.
                    path = projectArchiveItem.Category.GetArchiveItemDisplayName(projectArchiveItem.Id).Trim() + ".zip";
                    itemKind = ItemKind.VisualizationStyleItem;
                }
                else
                {
                    // Entries of any other category are not imported.
                    stream.Close();
                    continue;
                }
                // Every target is resolved relative to the package base directory before the
                // containment check below.
                path = System.IO.Path.Combine(Manager.Package.BaseDirectory, path);

                // Entries whose target would leave the base directory are skipped, for example a
                // name containing "..\". Visualisation styles also have their unzip folder
                // checked, base\VisualizationStyle\<display name>; the folder name comes from the
                // enum name "VisualizationStyleItem" with "Item" removed.
                if (!IsInsideDirectory(Manager.Package.BaseDirectory, path) ||
                    (itemKind == ItemKind.VisualizationStyleItem &&
                     !IsInsideDirectory(Manager.Package.BaseDirectory, System.IO.Path.Combine(System.IO.Path.Combine(Manager.Package.BaseDirectory, itemKind.ToString().Replace("Item", "")), projectArchiveItem.Category.GetArchiveItemDisplayName(projectArchiveItem.Id).Trim()))))
                {
                    stream.Close();
                    continue;
                }

                // The extracted content is written to the target path; the item created next
                // points at this file.
                Manager.SaveStreamToFile(aStream, path);

                object obj = null;
                // CreateInstance attaches Item_PathChanged before setting the path for path-based
                // items. Only the four kinds set above reach this switch.
                switch (itemKind)
                {
                    case ItemKind.LibraryProfileItem:
                        obj = CreateInstance(typeof(LibraryProfileItem), path);
                        break;
                    case ItemKind.LibraryItem:
                        obj = CreateInstance(typeof(LibraryItem), path);
                        break;
                    case ItemKind.DeviceDescriptionItem:
                        obj = CreateInstance(typeof(DeviceDescriptionItem), path);
                        break;
                    case ItemKind.VisualizationStyleItem:
                        obj = CreateInstance(typeof(VisualizationStyleItem), path);
                        break;
                    default:
                        break;
                }
                // The node and the item are added under the currently selected node. Its Tag must
                // be a Component, because the new item is added to it through an as-cast.
                var node = CreateTreeNode(obj, itemKind.ToString());
                AddObjectToTree(_view.TreeViewSelectedNode, node, null);

                (_view.TreeViewSelectedNode.Tag as Component).AddObject(obj as IItem);

                // CreateFilePath with Move gives the item's final location inside the package
                // layout. The file written at the temporary target path is then deleted.
                string stFilePath = CreateFilePath(obj, path, null, PackageDesignerFileOptions.Move);

                //if object is a source file -> delete origin files
                if (obj is IPathBasedItem)
                {
                    (obj as IPathBasedItem).Path = new PackagePath(stFilePath, true);
                    DirectoryOperation.DeleteFileSync(path);
                }

                // Device descriptions and visualisation styles arrive as zips. They are unzipped
                // into base\DeviceDescription or base\VisualizationStyle\<display name>, and the
                // zip is deleted afterwards.
                if (itemKind == ItemKind.DeviceDescriptionItem || itemKind == ItemKind.VisualizationStyleItem)
                {
                    string stUnzippedPath = System.IO.Path.Combine(Manager.Package.BaseDirectory, itemKind.ToString().Replace("Item", ""));
                    if (itemKind == ItemKind.VisualizationStyleItem) stUnzippedPath = System.IO.Path.Combine(stUnzippedPath, projectArchiveItem.Category.GetArchiveItemDisplayName(projectArchiveItem.Id).Trim());
                    ZipUtil.Unzip((obj as IPathBasedItem).Path.ExtractedLocalPath, stUnzippedPath);

                    DirectoryOperation.DeleteFileSync((obj as IPathBasedItem).Path.ExtractedLocalPath);

                    //set path of the package file to delete it
                    string[] files = Directory.GetFiles(stUnzippedPath);

                    if (stream != null)
                    {
                        foreach (string stFilename in files)
                        {
                            // For a device description, every top-level file that is not already a
                            // ".devdesc.xml" is turned into one named from the entry Id. The first
                            // such file is moved to that name; any later one finds the target
                            // existing and is deleted instead.
                            if (itemKind == ItemKind.DeviceDescriptionItem)
                            {
                                if (!stFilename.EndsWith(".devdesc.xml"))
                                {
                                    string stDevDescDir = new FileInfo(stFilename).Directory.FullName;
                                    // The name is the Id with spaces and slashes removed and
                                    // ".zip" replaced by ".devdesc.xml". For example, "A B/C.zip"
                                    // becomes "ABC.devdesc.xml".
                                    string stDevDescPath = System.IO.Path.Combine(stDevDescDir, projectArchiveItem.Id.Replace(" ", "").Replace(".zip", ".devdesc.xml").Replace("/", ""));
                                    if (!IsInsideDirectory(stDevDescDir, stDevDescPath))
                                        continue;

                                    if (AuthFile.Exists(stDevDescPath) && AuthFile.Exists(stFilename))
                                    {
                                        //just delete the file if exists
                                        DirectoryOperation.DeleteFileSync(stFilename);
                                    }
                                    else
                                    {
                                        AuthFile.Move(stFilename, stDevDescPath);
                                    }
                                    // The item is relinked to the renamed description. Because
                                    // CreateFilePath uses the Link option, the result becomes the
                                    // item's path.
                                    path = CreateFilePath(obj, stDevDescPath, null, PackageDesignerFileOptions.Link);
                                    (obj as IPathBasedItem).Path = new PackagePath(path, false);
                                }
                            }
                            else
                            {
                                // For a visualisation style, the item's path is pointed at the
                                // file ending in "styledef.xml" after CreateFilePath is called for
                                // it with Link.
                                if (stFilename.EndsWith("styledef.xml"))
                                {
                                    path = CreateFilePath(obj, stFilename, null, PackageDesignerFileOptions.Link);
                                    (obj as IPathBasedItem).Path = new PackagePath(stFilename, false);
                                }
                            }
                        }
                    }
                }

                // The per-entry stream is closed only after all work on the entry is done.
                stream.Close();
                stream = null;
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Tells whether a path lies strictly inside a base directory. Both are made absolute, and
        /// the base gets exactly one trailing separator, so "C:\pkg" does not match "C:\pkg2\x".
        /// The comparison ignores case. An empty base stands for the current directory, and the
        /// base directory itself returns false.
        /// </summary>
        private static bool IsInsideDirectory(string stBaseDirectory, string stPath)
        {
            string stBase = System.IO.Path.GetFullPath(string.IsNullOrEmpty(stBaseDirectory) ? "." : stBaseDirectory)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string stFull = System.IO.Path.GetFullPath(stPath);
            return stFull.StartsWith(stBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Needs a public parameterless constructor on the type. Path-based items get
        /// Item_PathChanged attached before the path is assigned, so any change event raised by
        /// that assignment reaches the handler. An empty path leaves the item without one.
        /// </summary>
        private object CreateInstance(Type type, string stPath)
        {
            object obj = Activator.CreateInstance(type);
            if (obj is IPathBasedItem && !string.IsNullOrEmpty(stPath))
            {
                (obj as IPathBasedItem).PathChanged += Item_PathChanged;
                (obj as IPathBasedItem).Path = new PackagePath(stPath, false);
            }

            return obj;
        }

        /// <summary>
        /// Does nothing when no installation context is known, for example after a new package was
        /// created.
        /// </summary>
        private void OnUninstallPackage(object sender, EventArgs e)
        {
            if (_installationContext != null)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // The install state is cleared only after the engine reports success. The
                    // finally block resets the cursor and buttons either way, and errors are
                    // passed on.
                    APEnvironment.PackageEngine.Uninstall(_installationContext);
                    APEnvironment.MessageService.Information(Resources.PackageSuccessfullyUninstalled, "PackageDesignerPackageSuccessfullyUninstalled");
                    _bIsPackageInstalled = false;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    SetInstallButtonsEnabled();
                }

            }
        }

        /// <summary>
        /// Install runs only when the constraint check passes. The manifest is rebuilt first so the
        /// installation context sees the current package contents.
        /// </summary>
        private void OnInstallPackage(object sender, EventArgs e)
        {
            if (_context.CheckContraints(false, _view.Tree))
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    APEnvironment.PackageEngine.CreatePackageManifest(Manager.Package);

                    // The context is created over the package's working directory and kept for a
                    // later uninstall.
                    _installationContext = APEnvironment.PackageEngine.CreateContext(Manager.Package, Manager.Package.BaseDirectory);

                    // When a target profile is needed, the current environment profile is
                    // selected. If none ends up selected, the install stops with an exception
                    // before the engine is called.
                    if (_installationContext.RequiresTargetProfile())
                    {
                        _installationContext.SelectTargetProfile(APEnvironment.ProfileName, true);
                        if (_installationContext.GetSelectedTargetProfiles().Length == 0)
                        {
                            throw new Exception("Can not set a profile.");
                        }
                    }

                    APEnvironment.PackageEngine.Install(_installationContext);

                    APEnvironment.MessageService.Information(Resources.PackageSuccessfullyInstalled, "PackageDesignerPackageSuccessfullyInstalled");
                    _bIsPackageInstalled = true;
                }
                catch (Exception)
                {
                    // Any failure marks the package as not installed and is rethrown. The finally
                    // block still resets the cursor and button states.
                    _bIsPackageInstalled = false;
                    throw;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    SetInstallButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Delete the given node from both the given tree and the package
        /// </summary>
        private void OnTreeViewNodeDelete(object sender, EventArgs e)
        {
            // The same handler serves the Delete menu item and its Delete shortcut, so the check
            // stops tables and the package root from being deleted through either route.
            if (CanDelete == true)
                DeleteNode();
        }

        private void OnTreeViewNodeCut(object sender, EventArgs e)
        {
            // The node is copied to the clipboard before it is removed. Unlike DeleteNode, cutting
            // removes only the object and node, leaving files on disk and event handlers in place.
            if (CanCut == true)
            {
                Copy();
                CutNode();
            }
        }

        /// <summary>
        /// Cut the given node out of both the given tree and the package
        /// </summary>
        private void CutNode()
        {
            // The parent node's Tag must be a container: the object is removed from it first, then
            // the node from the tree. Any other parent throws with the resource message.
            if (_view.TreeViewSelectedNode.Parent.Tag is IContainerObject)
            {
                (_view.TreeViewSelectedNode.Parent.Tag as IContainerObject).RemoveObject(_view.TreeViewSelectedNode.Tag);
                _view.TreeViewSelectedNode.Parent.Nodes.Remove(_view.TreeViewSelectedNode);
            }
            else
            {
                throw new Exception(Resources.RemoveOperationIsNotDefinedYet);
            }
        }

        /// <summary>
        /// Paste the selected node to the selected tree node
        /// </summary>
        private void OnTreeViewNodePaste(object sender, EventArgs e)
        {
            // CanPaste checks that a clipboard node exists and that the selected entity accepts
            // it.
            if (CanPaste == true)
                Paste();
        }

        /// <summary>
        /// Pastes a new clone of the clipboard node under the selected node. Only the first
        /// matching type test attaches a handler, in the order path-based item, online help file,
        /// external code, resource file.
        /// </summary>
        private void Paste()
        {
            if (_nodeToCopy != null)
            {
                //deep copy
                TreeNode nodeToPaste = _nodeToCopy.Clone<TreeNode>();
                if (nodeToPaste.Tag is IPathBasedItem)
                {
                    ((IPathBasedItem)nodeToPaste.Tag).PathChanged += Item_PathChanged;
                }
                else if (nodeToPaste.Tag is OnlineHelpFileItem)
                {
                    ((OnlineHelpFileItem)nodeToPaste.Tag).CultureChanged += OnlineHelpFileItem_CultureChanged;
                }
                else if (nodeToPaste.Tag is IExternalCode2)
                {
                    ((IExternalCode2)nodeToPaste.Tag).PathChanged += Item_PathChanged;
                }
                else if (nodeToPaste.Tag is AbstractResourceFileItem)
                {
                    ((AbstractResourceFileItem)nodeToPaste.Tag).CultureChanged += ResourceFileItem_CultureChanged;
                }

                // The target acceptance is checked again here. When the target refuses the child,
                // nothing is added to the package or the tree.
                if (_view.TreeViewSelectedNode.Tag is IPackageDesignEntity &&
                    AcceptsChild((IPackageDesignEntity)_view.TreeViewSelectedNode.Tag, nodeToPaste.Tag))
                {
                    // The object is added to the parent object before the node is placed, so the
                    // package model and the tree stay in step.
                    AddObjectToParent(_view.TreeViewSelectedNode.Tag, nodeToPaste.Tag);
                    AddObjectToTree(_view.TreeViewSelectedNode, nodeToPaste, null);
                }
            }
        }

        /// <summary>
        /// Add an object to the given TreeNode and the attached object
        /// </summary>
        private void AddObjectToParent(object parent, object child)
        {
            // Only container objects can take children; any other parent throws with the resource
            // message.
            if (parent is IContainerObject)
            {
                (parent as IContainerObject).AddObject(child);
            }
            else
            {
                throw new Exception(Resources.AddOperationIsNotDefinedYet);
            }
        }

        /// <summary>
        /// Determines if an object can be added to a given parent.
        /// </summary>        
        private bool AcceptsChild(IPackageDesignEntity parent, object child)
        {
            // The decision belongs entirely to the parent entity; CanPaste and Paste both go
            // through here.
            return parent.AcceptsChild(child);
        }

        private void OnTreeViewNodeCopy(object sender, EventArgs e)
        {
            if (CanCopy == true)
                Copy();
        }

        /// <summary>
        /// Copy the selected object from the given to the given view
        /// </summary>
        private void Copy()
        {
            // The clone is taken now, so the clipboard keeps the node as it is at copy time.
            _nodeToCopy = _view.TreeViewSelectedNode.Clone<TreeNode>();
        }

        /// <summary>
        /// Resets everything tied to the previous package: messages, cached paths and the
        /// folder-adjustment answer. The loading flag stays set for the whole load so
        /// Item_PathChanged skips its prompts.
        /// </summary>
        private void OnViewOpenPackage(object sender, FileEventArgs e)
        {
            _bLoadingPackage = true;
            Messages.Clear();
            PathHandler.Clear();
            _bAdaptPackageDirectories = null;
            Package package = null;
            using (var stream = AuthFile.OpenRead(e.Filename))
            {
                try
                {
                    // A ".package" extension, in any letter case, means a compressed package. Any
                    // other file is taken as part of an extracted package folder.
                    if (System.IO.Path.GetExtension(e.Filename).ToLowerInvariant() == ".package")
                    {
                        //compressed package
                        package = (Package)APEnvironment.PackageEngine.LoadCompressedPackage(stream);
                    }
                    else
                    {
                        //extracted package
                        string stDirPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
                        // The whole folder holding the chosen file is copied to a new temporary
                        // folder with a unique name, and the package is loaded against that copy.
                        if (!Directory.Exists(stDirPath)) Directory.CreateDirectory(stDirPath);

                        DirectoryOperation.CopyFolder(new FileInfo(e.Filename).DirectoryName, stDirPath);

                        package = (Package)APEnvironment.PackageEngine.LoadExtractedPackage(stream, stDirPath);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // An access-denied error is rethrown with the resource message; other errors
                    // pass through.
                    throw new Exception(Resources.ErrorFileCouldNotBeAccessed);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            if (package != null)
            {
                // Whether the package is installed is looked up by Id and Version, which sets both
                // the stored context and the button state.
                _installationContext = APEnvironment.PackageEngine.GetInstalledPackage(package.Id, package.Version);
                _bIsPackageInstalled = _installationContext != null;
                Manager.Package = package;
                // The file table is loaded before the tree. It moves "$" entries from the string
                // table before the table controls are built, and its folder prompt sets the answer
                // CreateComponentTree then reuses.
                LoadFileTable(package);
                CreatePackageTree(package);
            }
            // The buttons are refreshed even when no package was loaded.
            SetInstallButtonsEnabled();
            _bLoadingPackage = false;
        }

        /// <summary>
        /// The two buttons are always opposite: Install while not installed, Uninstall while
        /// installed.
        /// </summary>
        private void SetInstallButtonsEnabled()
        {
            _view.InstallButtonEnabled = !IsPackageInstalled;
            _view.UninstallButtonEnabled = IsPackageInstalled;
        }

        /// <summary>
        /// Moves entry stId from the string table into the file table, then deletes it from the
        /// string table. The string table is read throughout, so the delete must stay last.
        /// </summary>
        private void AddFileTableEntry(string stId, ILocalizedPath field, bool bAdjustFolderStructure)
        {
            string stNewNeutral = null;
            string stNewFilename = null;

            // When folders are adjusted, a localized-files directory is created for the id. The
            // neutral file and every localization are copied into it, and the copied locations are
            // stored.
            if (bAdjustFolderStructure)
            {
                stNewNeutral = DirectoryOperation.CreateLocalizedFilesDirectory(stId);
                stNewFilename = DirectoryOperation.CopyLocalizedFile(new NeutralCulture(), stNewNeutral, Manager.Package.StringTable.GetNeutralString(stId));
                Manager.Package.FileTable.SetNeutralString(stId, stNewFilename);
            }
            else
            {
                // Without adjustment, the neutral value comes from the property's NeutralPath, and
                // localizations are copied over unchanged.
                Manager.Package.FileTable.SetNeutralString(stId, field.NeutralPath.ToString());
            }

            foreach (var dicEntry in Manager.Package.StringTable.GetLocalizations(stId))
            {
                if (bAdjustFolderStructure)
                {
                    var stPath = DirectoryOperation.CopyLocalizedFile(dicEntry.Key, stNewNeutral, dicEntry.Value);
                    
                    //problem with relative path is relative to file container
                    if (System.IO.Path.IsPathRooted(stPath))
                    {
                        // Rooted results are made relative to the package base directory before
                        // they are stored.
                        stPath = DirectoryOperation.GetRelativePath(Manager.Package.BaseDirectory, stPath);
                    }

                    Manager.Package.FileTable.SetLocalizedString(stId, dicEntry.Key, stPath);
                }
                else
                {
                    Manager.Package.FileTable.SetLocalizedString(stId, dicEntry.Key, dicEntry.Value);
                }
            }

            Manager.Package.StringTable.DeleteEntry(stId);
        }

        /// <summary>
        /// Finds public instance properties of the given object that are browsable and whose type
        /// is named like ILocalizedPath; names are compared, not type identity. Only the object's
        /// own properties are examined, not those of nested components. Any exception ends the scan
        /// and is shown as an error message instead of being thrown.
        /// </summary>
        private void LoadFileTable(object objectToCheck)
        {
            var properties = objectToCheck.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            try
            {
                var props = properties.Where(p => p.PropertyType.Name == typeof(ILocalizedPath).Name && Serializer.IsBrowsable(p)).ToList();
                foreach (var property in props)
                {
                    var propertyObject = property.GetValue(objectToCheck, null);

                    // A value starting with "$" refers to a string-table entry, whose id is the
                    // rest of the text. For example, "$Help" gives the id "Help".
                    if (propertyObject != null && propertyObject.ToString().StartsWith("$"))
                    {
                        //ask for adjustment if the directory does not match yet
                        string[] parentFolderPath = ((object)(propertyObject as ILocalizedPath).NeutralPath).ToString().Split('/');
                        // The neutral path is split on "/". If it has a folder part whose first
                        // segment is not the localized-files folder name, the user is asked, but
                        // only if no answer is stored yet. For example, "Docs/help.chm" prompts
                        // unless that folder is named "Docs".
                        if (parentFolderPath != null && parentFolderPath.Length > 1
                            && parentFolderPath[0] != new DirectoryInfo(DirectoryOperation.LocalizedFilesPath).Name
                            && !_bAdaptPackageDirectories.HasValue)
                        {
                            _bAdaptPackageDirectories = _view.ShowMessage(Resources.AdjustPackageFolderMessageText, Resources.AdjustPackageFolderMessageCaption, PromptChoice.YesNo, PromptResult.Yes, "AdaptPackageDirectory") == PromptResult.Yes;
                        }
                        AddFileTableEntry(propertyObject.ToString().Substring(1), propertyObject as ILocalizedPath, _bAdaptPackageDirectories.HasValue && _bAdaptPackageDirectories.Value);

                        // After a "yes", the old top-level folder is deleted unless another
                        // non-"$" localized path still points into it.
                        if (parentFolderPath != null && parentFolderPath.Length > 1 && _bAdaptPackageDirectories.HasValue && _bAdaptPackageDirectories.Value)
                        {
                            string stParentFolderPath = System.IO.Path.Combine(Manager.Package.BaseDirectory, parentFolderPath[0]);
                            //delete directory if not empty
                            if (!IsDirectoryUsedOnRelativePaths(objectToCheck, typeof(ILocalizedPath), stParentFolderPath))
                                DirectoryOperation.DeleteDirectorySync(stParentFolderPath, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "PackageDesignerErrorDuringLoadingTheFileTable");
            }
        }

        /// <summary>
        /// Returns true when any browsable property of the given type holds a relative path whose
        /// file lies directly in stDirectory. The check compares full directory strings exactly,
        /// with case. Only ILocalizedPath is handled; any other type yields false.
        /// </summary>
        private bool IsDirectoryUsedOnRelativePaths(object objectToCheck, Type type, string stDirectory)
        {
            bool bIsUsed = false;
            var props = objectToCheck.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.PropertyType.Name == type.Name && Serializer.IsBrowsable(p)).ToList();
            foreach (var property in props)
            {
                var propertyObject = property.GetValue(objectToCheck, null);

                if (type == typeof(ILocalizedPath) && propertyObject != null && !propertyObject.ToString().StartsWith("$"))
                {
                    if (stDirectory == new FileInfo(System.IO.Path.Combine(Manager.Package.BaseDirectory, propertyObject.ToString())).Directory.FullName)
                    {
                        bIsUsed = true;
                    }
                }
            }
            return bIsUsed;
        }

        private void OnViewDisplayContextMenu(object sender, EventArgs e)
        {
            // The menu is rebuilt for each request so its enabled states match the current
            // selection. With no selected node, the tree gets a null menu.
            _view.Tree.ContextMenuStrip = CreateContextMenu();
        }

        private void OnViewDeleteNode(object sender, EventArgs e)
        {
            DeleteNode();
        }

        /// <summary>
        /// The factories must be on the view before a context menu is built, because
        /// CreateContextMenu reads them without a null check.
        /// </summary>
        private void OnViewCreateFactories(object sender, EventArgs e)
        {
            ((IPackageDesignerView)_view).Factories = _context.CreateFactories();
        }

        private void OnViewNewPackage(object sender, EventArgs e)
        {
            CreateNewPackage();
        }

        private void OnViewCheckPackage(object sender, EventArgs e)
        {
            // This command passes true to the constraint check; saving and installing pass false.
            _context.CheckContraints(true, _view.Tree);
        }

        private void OnViewSavePackage(object sender, FileEventArgs e)
        {
            SavePackage(e.Filename, true);
        }

        /// <summary>
        /// Empty directories are removed before anything else, even before the file name is
        /// checked. A null or empty name then throws ArgumentNullException.
        /// </summary>
        private void SavePackage(string filename, bool bZipped)
        {
            Cursor.Current = Cursors.WaitCursor;

            DirectoryOperation.DeleteEmptyDirectories(Manager.Package.BaseDirectory);
            
            if (string.IsNullOrEmpty(filename)) throw new ArgumentNullException("Filename");

            // When constraints pass, the manifest is rebuilt before anything is written. When they
            // fail, an error is shown and nothing is written.
            if (_context.CheckContraints(false, _view.Tree))
            {
                APEnvironment.PackageEngine.CreatePackageManifest(Manager.Package);

                if (bZipped)
                {
                    // Zipping the whole base directory to the given file reports failure through
                    // the return value, which is shown as an error message.
                    if (!ZipUtil.ZipDirectory(Manager.Package.BaseDirectory, filename, true))
                    {
                        APEnvironment.MessageService.Error(Resources.ErrorDuringZip, "PackageDesignerErrorDuringZip");
                    }
                    else
                    {
                        APEnvironment.MessageService.Information(Resources.PackageSuccesfullyCreated, "PackageDesignerPackageSuccessfullyCreated");
                    }
                }
                else
                {
                    // Copy errors are shown to the user and not rethrown. The success message
                    // appears only when no error occurred.
                    bool bError = false;
                    try
                    {
                        // The target may be the folder itself or a file path inside it, such as a
                        // manifest. Only a folder given directly is cleared before the copy.
                        string stTargetDir = DirectoryOperation.IsDirectory(filename) ? filename : System.IO.Path.GetDirectoryName(filename);
                        if (DirectoryOperation.IsDirectory(filename))
                            new DirectoryInfo(stTargetDir).ClearSync();
                        DirectoryOperation.CopyFolder(Manager.Package.BaseDirectory, stTargetDir);
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(Resources.ErrorDuringCopy + ex.Message, "PackageDesignerErrorDuringCopy");
                        bError = true;
                    }

                    if (!bError)
                    {
                        APEnvironment.MessageService.Information(Resources.PackageSuccesfullyCreated, "PackageDesignerPackageSuccesfullyCreated");
                    }
                }
            }
            else
            {
                APEnvironment.MessageService.Error(Resources.PackageCreationError, "PackageDesignerPackageCreationError");
            }

            Cursor.Current = Cursors.Default;
        }
        #endregion

        /// <summary>
        /// Returns an assembly already loaded in the requesting domain when its full name matches
        /// the request exactly, otherwise null.
        /// </summary>
        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (Assembly current in ((AppDomain)sender).GetAssemblies())
            {
                if (current.FullName == args.Name)
                {
                    return current;
                }
            }
            return null;
        }

        #region Private Members

        /// <summary>
        /// Starts a fresh package. The previous package's working directory is deleted from disk
        /// recursively, then the new package gets one component with a unique id, registered with
        /// the package, and the tree is rebuilt.
        /// </summary>
        private void CreateNewPackage()
        {
            Messages.Clear();
            PathHandler.Clear();
            if (Manager.Package != null && Directory.Exists(Manager.Package.BaseDirectory)) DirectoryOperation.DeleteDirectorySync(Manager.Package.BaseDirectory, true);

            var package = (Package)_context.CreateNewPackage();
            Manager.Package = package;

            var component = new Component(Manager.Package);
            component.Id = Manager.PackageDesignContext.GetUniqueId();
            package.AddObject(component);
            package.RegisterComponent(component);

            // A new package has no installation, so the stored context and the installed flag are
            // cleared.
            _installationContext = null;
            _bIsPackageInstalled = false;

            CreatePackageTree(Manager.Package);

            _view.InstallButtonEnabled = true;
        }

        /// <summary>
        /// Rebuilds the tree and the table controls from the package. The root "General" node is
        /// inserted and selected first, because CreateComponentTree derives folder names by walking
        /// up from each item's node. Folders listed as converted are deleted only after every item
        /// has been relocated.
        /// </summary>
        private void CreatePackageTree(Package package)
        {
            _view.Tree.Nodes.Clear();

            // The string table control edits values as text boxes; the file table control uses
            // buttons.
            _view.StringTableControl = new TableControl(Manager.Package.StringTable, _view, DataGridViewValueColumnTypes.TextBox);
            _view.StringTableControl.Dock = DockStyle.Fill;

            _view.FileTableControl = new TableControl(Manager.Package.FileTable, _view, DataGridViewValueColumnTypes.Button);
            _view.FileTableControl.Dock = DockStyle.Fill;

            _view.PropertyGrid.SelectedObject = package;
            var node = CreateTreeNode(package, "General");
            _view.Tree.Nodes.Insert(0,node);
            _view.Tree.SelectedNode = node;

            var nodeStringTable = CreateTreeNode(package.StringTable, typeof(StringTable).Name);
            _view.Tree.Nodes.Add(nodeStringTable);

            var nodeFileTable = CreateTreeNode(package.FileTable, typeof(FileTable).Name);
            _view.Tree.Nodes.Add(nodeFileTable);

            // AddObjectToTree puts children of the package node at tree level. Components
            // therefore become root nodes, inserted at the StringTable node's position, between
            // "General" and "StringTable".
            CreateComponentTree(package.Components.Cast<Component>().ToArray(), node);

            // Target directory definitions also land at tree level, each named after its type with
            // "Item" removed.
            CreateTargetDirectoryDefinitionsTree(package.GetTargetDirectoryDefinitions(), node);

            foreach (var stDirPath in _convertedDirectories)
            {
                DirectoryOperation.DeleteDirectorySync(stDirPath, true);
            }
        }

        /// <summary>
        /// Adds one node per definition; a null or empty array adds nothing.
        /// </summary>
        private void CreateTargetDirectoryDefinitionsTree(ITargetDirectoryDefinition[] targetDirectoryDefinitions, TreeNode pn)
        {
            if (targetDirectoryDefinitions != null && targetDirectoryDefinitions.Any())
            {
                foreach (var item in targetDirectoryDefinitions)
                {
                    var node = CreateTreeNode(item, item.GetType().Name);
                    AddObjectToTree(pn, node, node.Text);
                }
            }
        }

        /// <summary>
        /// Builds the subtree for each component, recursing into child components. Path-based items
        /// are also checked against the folder layout the tree implies. For these items the
        /// expected folder is the base directory plus every ancestor node text plus the item's own
        /// node text. When the stored path differs, the user is asked once, and after a "yes" the
        /// file is copied to the expected place and the item is repointed.
        /// </summary>
        private void CreateComponentTree(Component[] components, TreeNode parentNode)
        {
            TreeNode nodeInstallation = null;
            TreeNode nodeUninstallation = null;

            foreach (Component component in components)
            {
                // Components loaded without a profile selection list get an empty one.
                if (component.ProfileSelectionList == null)
                {
                    component.ProfileSelectionList = new ProfileSelectionList();
                }
                var componenttNode = CreateTreeNode(component, typeof(Component).Name);
                this.AddObjectToTree(parentNode, componenttNode, null);

                if (component.Items != null && component.Items.Length > 0)
                {
                    foreach (IItem item in component.Items)
                    {
                        var itemNode = CreateTreeNode(item, item.Kind.ToString());
                        this.AddObjectToTree(componenttNode, itemNode, null);

                        // Older menu command items that have only the first insertion path form
                        // get the second form built from it; the first form is kept.
                        if (item is AddMenuCommandItem)
                        {
                            if (((AddMenuCommandItem)item).InsertionPath2 == null && ((AddMenuCommandItem)item).InsertionPath != null)
                            {
                                ((AddMenuCommandItem)item).InsertionPath2 = ConvertInsertionPathToInsertionPath2((AddMenuCommandItem)item);
                            }
                        }

                        if (item is IPathBasedItem)
                        {
                            ((IPathBasedItem)item).PathChanged += Item_PathChanged;

                            // GetParentPathStrings lists the nearest parent first, and the item's
                            // own node text is put in front. For example, a "Library" node under
                            // "Component" gives ["Library","Component"], which the loop turns into
                            // lstDirectories ["Component","Library"] and base\Component\Library.
                            var lstParentPathStrings = new LList<string>(GetParentPathStrings(item));

                            //add file Node
                            TreeNode fileNode = Manager.GetNodeByTag(item, _view.Tree.Nodes);
                            if (fileNode != null) lstParentPathStrings.Insert(0, fileNode.Text);
                            else lstParentPathStrings.Insert(0, item.GetType().Name.Replace("Item", ""));

                            string[] ppaths = null;
                            LList<string> lstDirectories = new LList<string>();
                            string stCurrentDirPath = Manager.Package.BaseDirectory;
                            for (int i = (lstParentPathStrings.Count() - 1); i >= 0; i--)
                            {
                                lstDirectories.Add(lstParentPathStrings[i]);
                                stCurrentDirPath = System.IO.Path.Combine(stCurrentDirPath, lstParentPathStrings[i]);
                            }

                            // The stored path is split on backslashes if it has any, otherwise on
                            // forward slashes. A path without separators leaves ppaths null, so
                            // the item is neither prompted for nor moved.
                            if (((IPathBasedItem)item).Path.ToString().Contains(@"\"))
                            {
                                ppaths = ((IPathBasedItem)item).Path.ToString().Split(@"\".ToCharArray());
                            }
                            else if (((IPathBasedItem)item).Path.ToString().Contains(@"/"))
                            {
                                ppaths = ((IPathBasedItem)item).Path.ToString().Split(@"/".ToCharArray());
                            }

                            //ask for adjustment if the directory does not match yet
                            if (!_bAdaptPackageDirectories.HasValue && ppaths != null && ppaths.Length > 1)
                            {
                                // An expected layout deeper than the stored path always triggers
                                // the prompt.
                                if (lstDirectories.Count > ppaths.Count())
                                {
                                    _bAdaptPackageDirectories = _view.ShowMessage(Resources.AdjustPackageFolderMessageText, Resources.AdjustPackageFolderMessageCaption, PromptChoice.YesNo, PromptResult.Yes, "AdjustPackageFolder") == PromptResult.Yes;
                                }
                                else
                                {
                                    // Segments are compared from the top. At the first mismatch,
                                    // the texts before the first space are compared, so "Library
                                    // 2" against "Library" counts as a match and ends the check
                                    // without a prompt. Either way, no later segment is examined.
                                    for (int n = 0; n < lstDirectories.Count; n++)
                                    {
                                        if (lstDirectories[n] != ppaths[n])
                                        {
                                            //check nodes which contain "version"
                                            bool contains = false;
                                            int dirLength = lstDirectories[n].IndexOf(" ");
                                            int ptahLength = ppaths[n].IndexOf(" ");
                                            try
                                            {
                                                if (lstDirectories[n].Substring(0, dirLength > -1 ? dirLength : lstDirectories[n].Length) == ppaths[n].Substring(0, ptahLength > -1 ? ptahLength : ppaths[n].Length))
                                                    contains = true;
                                            }
                                            catch { }
                                            if (contains) break;
                                            _bAdaptPackageDirectories = _view.ShowMessage(Resources.AdjustPackageFolderMessageText, Resources.AdjustPackageFolderMessageCaption, PromptChoice.YesNo, PromptResult.Yes, "AdjustPackageFolder") == PromptResult.Yes;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Relocation runs only after a "yes". stParentFolderPath is the old
                            // top-level folder, recorded below for deletion.
                            if (_bAdaptPackageDirectories.HasValue && _bAdaptPackageDirectories.Value && ppaths != null)
                            {
                                string stParentFolderPath = System.IO.Path.Combine(Manager.Package.BaseDirectory, ppaths[0]);
                                if (ppaths.Length > 0)
                                {
                                    // The stored path is taken relative to the base directory and
                                    // may be a file or a folder.
                                    string stOldPath = System.IO.Path.Combine(Manager.Package.BaseDirectory, ((IPathBasedItem)item).Path.ToString());
                                    string stNewDirectory = stCurrentDirPath;

                                    FileInfo fileInfo = null;
                                    DirectoryInfo dirInfo = null;
                                    if (DirectoryOperation.IsDirectory(stOldPath)) dirInfo = new DirectoryInfo(stOldPath);
                                    else fileInfo = new FileInfo(stOldPath);

                                    string stNewDir = new DirectoryInfo(stNewDirectory).FullName;
                                    string stCurDir = dirInfo != null ? dirInfo.FullName : fileInfo.DirectoryName;
                                    // An item already in its expected folder is left alone, and
                                    // the loop moves on to the next item.
                                    if (object.Equals(stNewDir, stCurDir)) continue;

                                    if (!_convertedDirectories.Contains(stParentFolderPath))
                                        _convertedDirectories.Add(stParentFolderPath);
                                    
                                    if (!Directory.Exists(stNewDirectory)) Directory.CreateDirectory(stNewDirectory);

                                    if (ppaths.Length == 1)
                                    {
                                        DirectoryOperation.FileCopy(((IPathBasedItem)item).Path.ToString(), System.IO.Path.Combine(stNewDirectory, System.IO.Path.GetFileName(stOldPath)));
                                    }
                                    else if (ppaths.Length > 1)
                                    {
                                        if (item is IPlugInItem)
                                        {
                                            try
                                            {
                                                // Plug-ins have their assembly references checked at
                                                // the old location. If the file is not a plug-in,
                                                // its whole folder is copied instead, and any copy
                                                // error is ignored. Either way the new path is the
                                                // expected folder plus the file name.
                                                Common.CheckAssemblyReferences(item, stOldPath, true, true);
                                            }
                                            catch (FileIsNotAPlugInException)
                                            {
                                                try
                                                {
                                                    DirectoryOperation.CopyFolder(stCurDir, stNewDirectory);
                                                }
                                                catch { }
                                            }

                                            stNewDirectory = System.IO.Path.Combine(stNewDirectory, System.IO.Path.GetFileName(stOldPath));
                                        }
                                        else if (item is IDeviceDescriptionItem)
                                        {
                                            // Device descriptions, visualisation styles and
                                            // visualisation extensions each have a helper that
                                            // places them and returns the new path.
                                            stNewDirectory = Common.HandleDeviceDescription(stOldPath, item);
                                        }
                                        else if (item is IFolderItem)
                                        {
                                            // Folder items are copied, with their content, to the
                                            // expected folder joined with their own path.
                                            stNewDirectory = System.IO.Path.Combine(stNewDirectory, ((IFolderItem)item).Path.ToString());
                                            DirectoryOperation.CopyFolder(stOldPath, stNewDirectory);
                                        }
                                        else if (item is IVisualizationStyleItem)
                                        {
                                            stNewDirectory = Common.HandleVisuStyle(stOldPath, item);
                                        }
                                        else if (item is IVisualizationExtensionItem)
                                        {
                                            stNewDirectory = Common.HandleVisuExtension(stOldPath, item);
                                        }
                                        else
                                        {
                                            // Other files keep the part of their stored path after
                                            // the first segment, rebuilt under the expected
                                            // folder. Missing folders are created, and the file is
                                            // copied only if no file is there yet. For example,
                                            // "Old/sub/file.txt" becomes
                                            // base\Component\Library\sub\file.txt.
                                            for (int i = 1; i < ppaths.Length; i++)
                                            {
                                                stNewDirectory = System.IO.Path.Combine(stNewDirectory, ppaths[i]);

                                                if ((i + 1) == ppaths.Length)
                                                {
                                                    //Check if exists
                                                    if (!AuthFile.Exists(stNewDirectory))
                                                        DirectoryOperation.FileCopy(stOldPath, stNewDirectory);
                                                }
                                                else
                                                {
                                                    if (!Directory.Exists(stNewDirectory))
                                                        Directory.CreateDirectory(stNewDirectory);
                                                }
                                            }
                                        }

                                        ((IPathBasedItem)item).Path = new PackagePath(stNewDirectory, false);
                                    }
                                }
                            }
                        }
                        // External call items get child nodes for installation and uninstallation.
                        // A missing ProcessInfo leaves a node with a null Tag, which is not added.
                        if (item is IExternalCallItem)
                        {
                            nodeInstallation = CreateTreeNode(((IExternalCallItem)item).Installation, "Installation");
                            if (nodeInstallation != null && nodeInstallation.Tag != null)
                            {
                                AddObjectToTree(itemNode, nodeInstallation, nodeInstallation.Text);
                            }

                            nodeUninstallation = CreateTreeNode(((IExternalCallItem)item).Uninstallation, "Uninstallation");
                            if (nodeUninstallation != null && nodeUninstallation.Tag != null)
                            {
                                AddObjectToTree(itemNode, nodeUninstallation, nodeUninstallation.Text);
                            }
                        }
                    }
                }

                // Each dependency node is named after the dependency's runtime type name.
                if (component.Dependencies != null)
                {
                    foreach (var dependency in component.Dependencies)
                    {
                        var node = CreateTreeNode(dependency, ((IDependency)dependency).GetType().Name);
                        AddObjectToTree(componenttNode, node, null);
                    }
                }

                // Child components nest under this component's node rather than at tree level,
                // because their parent's Tag is a Component, not the package.
                if (component.ChildComponents != null && component.ChildComponents.Length > 0)
                {
                    CreateComponentTree(component.ChildComponents.Cast<Component>().ToArray(), componenttNode);
                }

                // Post-install action nodes follow the child components and are named after their
                // Kind.
                if (component.PostInstallActions != null && component.PostInstallActions.Length > 0)
                {
                    foreach (var postInstallAction in component.PostInstallActions)
                    {
                        var treeNode = CreateTreeNode(postInstallAction, postInstallAction.Kind.ToString());
                        AddObjectToTree(componenttNode, treeNode, null);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the path segments under the base directory, replacing only the first segment when
        /// the map has an entry for it. For example, ["Old","a.txt"] with Old→New gives
        /// base\New\a.txt.
        /// </summary>
        private string GetNewFileName(Dictionary<string, string> convertedDirectories, string[] paths)
        {
            string stNewPath = Manager.Package.BaseDirectory;
            for (int i = 0; i < paths.Length; i++)
            {
                string stPath;
                if (i == 0 && convertedDirectories.TryGetValue(paths[i], out stPath))
                {
                    stNewPath = System.IO.Path.Combine(stNewPath, stPath);
                }
                else
                {
                    stNewPath = System.IO.Path.Combine(stNewPath, paths[i]);
                }
            }
            return stNewPath;
        }

        /// <summary>
        /// Builds the popup list form of a menu insertion path from the older single-string form.
        /// The neutral string is split on "::" into one popup per segment. Every popup gets the
        /// item's insertion position.
        /// </summary>
        private IInsertionPath ConvertInsertionPathToInsertionPath2(AddMenuCommandItem addMenuCommandItem)
        {
            if (addMenuCommandItem.InsertionPath == null)
                throw new ArgumentNullException("InsertionPath");

            InsertionPath insertionpath2 = new InsertionPath();
            // A leading "$" means the caption refers to a string-table entry; its text, rather
            // than the literal segments, must be split per culture.
            bool isFallbackCaption = addMenuCommandItem.InsertionPath.ToString().StartsWith("$");
            string[] paths = Regex.Split(addMenuCommandItem.InsertionPath.NeutralString, "::");

            Popup[] popups = new Popup[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                ILocalizedString locString = null;
                if (isFallbackCaption)
                {
                    // Each segment gets its own string-table id, with "-i" added when there is
                    // more than one. For example, "$Menu" with neutral "File::Export" yields
                    // "Menu-0"="File" and "Menu-1"="Export".
                    string id = addMenuCommandItem.InsertionPath.ToString().Substring(1);
                    if (paths.Length > 1) id += "-" + i.ToString();

                    foreach (System.Globalization.CultureInfo ci in addMenuCommandItem.InsertionPath.DefinedCultures)
                    {
                        // Every defined culture's localized text is split the same way and its
                        // i-th part stored under the new id, so each localization must have at
                        // least as many "::" segments as the neutral string.
                        var tempPaths = Regex.Split(Manager.Package.StringTable.GetLocalizedString(addMenuCommandItem.InsertionPath.ToString().Substring(1), ci), "::");
                        Manager.Package.StringTable.SetLocalizedString(id, ci, tempPaths[i]);
                    }
                    Manager.Package.StringTable.SetNeutralString(id, paths[i]);
                    locString = AbstractLocalizedString.Create("$" + id, Manager.Package.StringTable);
                }
                else
                {
                    // Literal captions become localized strings built straight from each segment.
                    locString = AbstractLocalizedString.Create(paths[i], Manager.Package.StringTable);
                }

                Popup pop = new Popup(locString,
                                      new PopupInsertionPosition(addMenuCommandItem.InsertionPosition.Where, addMenuCommandItem.InsertionPosition.CommandGuid, null));
                popups[i] = pop;
            }

            insertionpath2.Popups = popups;
            return insertionpath2;
        }

        public bool IsPackageInstalled
        {
            get { return _bIsPackageInstalled; }
        }

        /// <summary>
        /// Anything selected with a Tag can be copied except the string and file tables and the
        /// package root.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (_view.TreeViewSelectedNode != null && _view.TreeViewSelectedNode.Tag != null)
                {
                    if (!(_view.TreeViewSelectedNode.Tag is ITable) && !(_view.TreeViewSelectedNode.Tag is IPackage))
                        return true;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Cutting needs both rules: the node must be copyable and deletable.
        /// </summary>
        public bool CanCut
        {
            get { return CanCopy && CanDelete; }
        }

        /// <summary>
        /// True only when a clipboard node exists and the selected entity accepts its Tag.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                if (_view.TreeViewSelectedNode != null && _view.TreeViewSelectedNode.Tag != null)
                {
                    if (_view.TreeViewSelectedNode.Tag is IPackageDesignEntity && _nodeToCopy != null &&
                        AcceptsChild((IPackageDesignEntity)_view.TreeViewSelectedNode.Tag, _nodeToCopy.Tag))
                    {
                        return true;
                    }

                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the tree's context menu for the selected node. Add is enabled when any factory
        /// accepts the selected object, and Delete, Cut, Copy and Paste follow CanDelete, CanCut,
        /// CanCopy and CanPaste. Returns null when nothing is selected.
        /// </summary>
        private ContextMenuStrip CreateContextMenu()
        {
            if (_view.TreeViewSelectedNode != null)
            {
                var contextMenu = new ContextMenuStrip { Renderer = new Controls.Common.ProfessionalToolStripRenderer(), Font = _font };

                var nAdd = new ToolStripMenuItem(Resources.AddName, Resources.GrantPermissionSmall);
                var nDel = new ToolStripMenuItem(Resources.DeleteName, Resources.Delete, OnTreeViewNodeDelete)
                               {
                                   Enabled = (CanDelete)
                               };
                nDel.ShortcutKeys = Keys.Delete;
                
                var m_contextSeparator1 = new ToolStripSeparator();
                var nCut = new ToolStripMenuItem(Resources.CutName, Resources.EditCut.ToBitmap(), OnTreeViewNodeCut)
                               {
                                   Enabled = (CanCut)
                               };
                nCut.ShortcutKeys = (Keys.Control | Keys.X);
                
                var nCopy = new ToolStripMenuItem(Resources.CopyName, Resources.EditCopy.ToBitmap(), OnTreeViewNodeCopy)
                                {
                                    Enabled = (CanCopy)
                                };
                nCopy.ShortcutKeys = (Keys.Control | Keys.Insert);
                
                var nPaste = new ToolStripMenuItem(Resources.PasteName, Resources.EditPaste.ToBitmap(), OnTreeViewNodePaste)
                                 {
                                     Enabled = CanPaste
                                 };
                nPaste.ShortcutKeys = (Keys.Control | Keys.V);

                nAdd.Enabled = _view.Factories.Any(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag));
                
                contextMenu.Items.AddRange(new ToolStripItem[] { nAdd, nDel, m_contextSeparator1, nCut, nCopy, nPaste });

                if (_view.TreeViewSelectedNode != null)
                {
                    // For component nodes, factories are grouped into submenus by category. Only
                    // IElementFactory2 factories that are enabled and accept the node are
                    // included, sorted by name. The categories appear in the order Enum.GetValues
                    // returns them, which is ascending by value.
                    if (_view.TreeViewSelectedNode.Tag is IComponent)
                    {
                        foreach (FactoryCategory f in Enum.GetValues(typeof(FactoryCategory)))
                        {
                            ToolStripMenuItem newItem = null;
                            switch (f)
                            {
                                case FactoryCategory.PostInstallActions:
                                    newItem = CreateToolStripMenuItem(Resources.ContextMenuPostInstallActionsText);
                                    foreach (var e in _view.Factories.Where(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag) && p is IElementFactory2 && ((IElementFactory2)p).Enabled && p.Category == FactoryCategory.PostInstallActions).OrderBy(t => t.Name).ToList())
                                    {
                                        newItem.DropDownItems.Add(CreateToolStripMenuItem(e));
                                    }
                                    break;
                                case FactoryCategory.Command:
                                    newItem = CreateToolStripMenuItem(Resources.ContextMenuItemsText);
                                    foreach (var e in _view.Factories.Where(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag) && p is IElementFactory2 && ((IElementFactory2)p).Enabled && p.Category == FactoryCategory.Command).OrderBy(t => t.Name).ToList())
                                    {
                                        // The external call factory gets an
                                        // Installation/Uninstallation submenu instead of a single
                                        // entry. Each choice creates the call together with the
                                        // matching process info.
                                        if (e is ExternalCallItemFactory)
                                        {
                                            var externalCallItem = CreateToolStripMenuItem(Resources.ContextMenuExternalCallText);
                                            // The lambda reads the selected node when clicked, not
                                            // when the menu is built.
                                            externalCallItem.DropDownItems.Add(new ToolStripMenuItem(Resources.ContextMenuInstallationText,
                                                    null,
                                                    (sender, args) => OnCreateExternalCallInstallation(new Object(), new ContextMenuClickEventArgs(new ExternalCallItemFactory(), this._view.TreeViewSelectedNode))));

                                            externalCallItem.DropDownItems.Add(new ToolStripMenuItem(Resources.ContextMenuUninstallationText,
                                                    null,
                                                    (sender, args) => OnCreateExternalCallUninstallation(new Object(), new ContextMenuClickEventArgs(new ExternalCallItemFactory(), this._view.TreeViewSelectedNode))));

                                            newItem.DropDownItems.Add(externalCallItem);
                                        }
                                        else
                                        {
                                            newItem.DropDownItems.Add(CreateToolStripMenuItem(e));
                                        }
                                    }
                                    break;
                                case FactoryCategory.Dependencies:
                                    newItem = CreateToolStripMenuItem(Resources.ContextMenuDependenciesText);
                                    _view.Factories.Where(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag) && p is IElementFactory2 && ((IElementFactory2)p).Enabled && p.Category == FactoryCategory.Dependencies).OrderBy(t => t.Name).ToList().ForEach((
                                       e =>
                                       {
                                           newItem.DropDownItems.Add(CreateToolStripMenuItem(e));
                                       })
                                       );
                                    break;
                                case FactoryCategory.Miscellaneous:
                                    // Miscellaneous factories go directly into the Add menu
                                    // without a category submenu; newItem stays null, so nothing
                                    // more is added for this category.
                                    _view.Factories.Where(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag) && p is IElementFactory2 && ((IElementFactory2)p).Enabled && p.Category == FactoryCategory.Miscellaneous).OrderBy(t => t.Name).ToList().ForEach((
                                       e =>
                                       {
                                           nAdd.DropDownItems.Add(CreateToolStripMenuItem(e));
                                       })
                                       );
                                    break;
                                case FactoryCategory.Component:
                                    newItem = CreateToolStripMenuItem(Resources.ContextMenuComponentsText);
                                    _view.Factories.Where(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag) && p is IElementFactory2 && ((IElementFactory2)p).Enabled && p.Category == FactoryCategory.Component).OrderBy(t => t.Name).ToList().ForEach((
                                       e =>
                                       {
                                           newItem.DropDownItems.Add(CreateToolStripMenuItem(e));
                                       })
                                       );
                                    break;
                            }

                            // Every other category adds its submenu, even when no factory falls
                            // into it.
                            if (newItem != null)
                            {
                                nAdd.DropDownItems.Add(newItem);
                            }
                        }
                    }
                    else
                    {
                        // Non-component nodes get a flat list of every factory that accepts them,
                        // sorted by name, without the enabled filter.
                        foreach (var item in _view.Factories.Where(p => p.AcceptsParent(_view.TreeViewSelectedNode.Tag)).OrderBy(t => t.Name).ToList())
                        {
                            nAdd.DropDownItems.Add(CreateToolStripMenuItem(item));
                        }
                    }
                }

                return contextMenu;
            }
            return null;
        }

        private void OnCreateExternalCallUninstallation(object sender, ContextMenuClickEventArgs e)
        {
            CreateProcessInfoTreeObjects(new UninstallationFactory(), e);
        }

        private void OnCreateExternalCallInstallation(object sender, ContextMenuClickEventArgs e)
        {
            CreateProcessInfoTreeObjects(new InstallationFactory(), e);
        }

        /// <summary>
        /// Creates an external call item under the selected node. Its Installation or
        /// Uninstallation property is set to a new ProcessInfo, depending on the factory. A child
        /// node made by the same factory is added with the resource display text and selected.
        /// </summary>
        private void CreateProcessInfoTreeObjects(IElementFactory factory, ContextMenuClickEventArgs e)
        {
            string stDisplayText = null;

            var externalCallNode = CreateTreeNode(e.Parent, e.Factory);
            if (factory is InstallationFactory)
            {
                ((ExternalCallItem)externalCallNode.Tag).Installation = new ProcessInfo();
                stDisplayText = Resources.InstallationDisplayText;
            }
            else if (factory is UninstallationFactory)
            {
                ((ExternalCallItem)externalCallNode.Tag).Uninstallation = new ProcessInfo();
                stDisplayText = Resources.UninstallationDisplayText;
            }
            AddObjectToTree(e.Parent, externalCallNode, null);

            // The second node is made by calling the given factory's Create with the external call
            // object as parent.
            var procInfoNode = CreateTreeNode(externalCallNode, factory);
            AddObjectToTree(externalCallNode, procInfoNode, stDisplayText);
            _view.Tree.SelectedNode = procInfoNode;
        }

        /// <summary>
        /// Builds a menu entry for one factory. Clicking it creates an object under whichever node
        /// is selected at click time.
        /// </summary>
        private ToolStripMenuItem CreateToolStripMenuItem(IElementFactory ef)
        {
            var tsMenuItem = new ToolStripMenuItem
                                 {
                                     Name = ef.Name,
                                     Image = ef.Icon != null ? ef.Icon.ToBitmap() : null,
                                     Size = new System.Drawing.Size(152, 22),
                                     Text = ef.Name,
                                     Font = _font,
                                     Tag = ef,
                                     ToolTipText = ef.Description
                                 };

            tsMenuItem.Click += (o, n) => OnContextMenuClick(new Object(), new ContextMenuClickEventArgs(ef, this._view.TreeViewSelectedNode));

            return tsMenuItem;
        }

        /// <summary>
        /// The factory creates the object and node, and the node's own text is passed as the
        /// alternative text so AddObjectToTree numbers it. The new node is then selected.
        /// </summary>
        private void OnContextMenuClick(object sender, ContextMenuClickEventArgs e)
        {
            var node = CreateTreeNode(e.Parent, e.Factory);
            AddObjectToTree(e.Parent, node, node.Text);

            _view.Tree.SelectedNode = node;
        }

        /// <summary>
        /// Names and places a new node. Its text is a base name plus a number when similar nodes
        /// exist. Children of the package node go to tree level, at the StringTable node's position
        /// or after the last similar node; any other parent gets the node appended and expanded.
        /// </summary>
        private void AddObjectToTree(TreeNode parent, TreeNode objectToAdd, string stAlternativeText)
        {
            int nMax = 0;
            int nRes = 0;

            TreeNode predecessor = null;
            Func<TreeNode, bool> isStringTable = p =>
                                          p.Tag != null &&
                                          p.Tag.GetType().Name == typeof(StringTable).Name;
            Func<TreeNode, bool> hasSameNeighbor = null;

            // The first count is taken among the tree-level nodes for package children and among
            // the parent's own nodes otherwise. It is taken before the text is set, so it uses the
            // text CreateTreeNode gave.
            if (parent.Tag is IPackage)
            {
                hasSameNeighbor =
                    CountNodes(objectToAdd, _view.Tree.Nodes.Cast<TreeNode>(), out nRes);
            }
            else
            {
                hasSameNeighbor =
                    CountNodes(objectToAdd, parent.Nodes.Cast<TreeNode>(), out nRes);
            }

            if (objectToAdd != null)
            {
                // The base name is the alternative text if one is given, otherwise the Tag's type
                // name with "Item" removed. CreateTreeNodeText then adds count+1 when count is
                // above zero.
                objectToAdd.Text = CreateTreeNodeText(!string.IsNullOrEmpty(stAlternativeText) ? stAlternativeText : objectToAdd.Tag.GetType().Name.Replace("Item", ""), nRes);
                if (objectToAdd is IPostInstallAction)
                {
                    objectToAdd.Text = CreateTreeNodeText(!string.IsNullOrEmpty(stAlternativeText) ? stAlternativeText : objectToAdd.Tag.GetType().Name.Replace("PostInstallAction", ""), nRes);
                }

                if (parent.Tag is IPackage)
                {
                    // With no similar node, a tree-level node is inserted where the StringTable
                    // node is, pushing it down. If there is no StringTable node, it goes to index
                    // 0.
                    predecessor = _view.Tree.Nodes.Cast<TreeNode>().FirstOrDefault(isStringTable);
                    int insPos = predecessor != null ? predecessor.Index : 0;
                    hasSameNeighbor = CountNodes(objectToAdd, _view.Tree.Nodes.Cast<TreeNode>(), out nRes);
                    if (nRes > 0)
                    {
                        // The neighbours are counted again with the final text. When any match,
                        // the node goes right after the last matching node, which keeps nodes of
                        // one kind together.
                        nMax = _view.Tree.Nodes.Cast<TreeNode>().Last(hasSameNeighbor).Index;
                    }

                    _view.Tree.Nodes.Insert(nRes > 0
                                                ? ++nMax
                                                : insPos, objectToAdd);
                }
                else
                {
                    parent.Nodes.Add(objectToAdd);
                    parent.Expand();
                }
                _view.Tree.Refresh();
            }
        }

        /// <summary>
        /// Sets nCount and returns the predicate AddObjectToTree uses to find neighbours. When no
        /// node has a Tag of the same runtime type, nCount is 0 and the same-type test is returned.
        /// Otherwise nCount is the number of nodes whose text contains the new base name, or the
        /// highest number among them if any carries one, and the name test is returned. Every
        /// searched node and the new node need non-null Tags.
        /// </summary>
        private Func<TreeNode, bool> CountNodes(TreeNode nodeToAdd, IEnumerable<TreeNode> nodesToSearch, out int nCount)
        {
            Func<TreeNode, bool> isSameKind = p => p.Tag.GetType() == nodeToAdd.Tag.GetType();
            Func<TreeNode, bool> nameContainsSimiliarNode = p => p.Text.Contains(Common.ReplaceNumbers(nodeToAdd.Text).Trim());

            nCount = nodesToSearch.Count(isSameKind);
            if (nCount >= 1)
            {
                nCount = nodesToSearch.Count(nameContainsSimiliarNode);
                if (nCount >= 1)
                {
                    int number = GetMaxNumber(nodesToSearch, nodeToAdd.Text);
                    if (number > 0)
                        nCount = number;
                }
                return nameContainsSimiliarNode;
            }

            return isSameKind;
        }

        /// <summary>
        /// Returns the largest number taken from the first run of digits in each matching node
        /// text, or 0. For example, "Library" and "Library 12" give 12.
        /// </summary>
        private int GetMaxNumber(IEnumerable<TreeNode> nodesToSearch, string text)
        {
            var max = 0;
            foreach (var tn in nodesToSearch)
            {
                if (tn.Text.Contains(Common.ReplaceNumbers(text)))
                {
                    if (Regex.Match(tn.Text, @"\d+").Success)
                    {
                        max = Math.Max(max,
                                       int.Parse(Regex.Match(tn.Text, @"\d+").Value,
                                                 System.Globalization.NumberFormatInfo.InvariantInfo));
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Every "Item" in the text is removed, so "LibraryItem" becomes "Library".
        /// </summary>
        private TreeNode CreateTreeNode(Object tag, string text)
        {
            var node = new TreeNode()
            {
                Text = text.Replace("Item", ""),
                Tag = tag,
                NodeFont = _font
            };

            return node;
        }

        /// <summary>
        /// A count of 0 leaves the text unchanged. A count of 2 turns "Library" into "Library 3",
        /// one past the highest existing number.
        /// </summary>
        private string CreateTreeNodeText(string text, int count)
        {
            if (count > 0)
            {
                return text + " " + ++count;
            }
            return text;
        }

        /// <summary>
        /// Creates the object through the factory with the parent's Tag and attaches every handler
        /// that fits its type. Unlike Paste, several can apply to one object. The node is named
        /// after the factory.
        /// </summary>
        private TreeNode CreateTreeNode(TreeNode parent, IElementFactory factory)
        {
            var item = factory.Create(parent.Tag);

            if (item is AbstractResourceFileItem)
            {
                (item as AbstractResourceFileItem).CultureChanged += ResourceFileItem_CultureChanged;
            }
            if (item is OnlineHelpFileItem)
            {
                (item as OnlineHelpFileItem).CultureChanged += OnlineHelpFileItem_CultureChanged;
            }

            if (item is IPathBasedItem)
            {
                ((IPathBasedItem)item).PathChanged += Item_PathChanged;
            }
            // An external dependency's ExternalCode must be an IExternalCode2, because the handler
            // is attached through that cast.
            if (item is IExternalDependency)
            {
                ((IExternalCode2)((IExternalDependency)item).ExternalCode).PathChanged += Item_PathChanged;
            }

            return CreateTreeNode(item, factory.Name);
        }

        #region DeleteNodeFunctions
        /// <summary>
        /// Removes the selected node's object from the package and deletes its files from the
        /// package folder. Handlers are detached first so no path or culture event reaches this
        /// presenter afterwards.
        /// </summary>
        private void DeleteNode()
        {
            var tn = _view.TreeViewSelectedNode;
            var predecessor = tn.Parent;

            if (tn.Tag is AbstractResourceFileItem)
            {
                (tn.Tag as AbstractResourceFileItem).CultureChanged -= ResourceFileItem_CultureChanged;
            }
            if (tn.Tag is OnlineHelpFileItem)
            {
                (tn.Tag as OnlineHelpFileItem).CultureChanged -= OnlineHelpFileItem_CultureChanged;
            }

            //Special change for <Group> nodes
            if (tn.Tag is Component)
            {
                // Components are also removed from the package directly; they are removed again
                // from their parent container below.
                Manager.Package.RemoveObject(tn.Tag);
            }

            //if object is a source file -> delete
            if ((tn.Tag is IPathBasedItem) &&
                (((IPathBasedItem)tn.Tag).Path != null) &&
                 (((IPathBasedItem)tn.Tag).Path.ToString() != null))
            {
                // The cached path entry is dropped, and the item's file or folder is deleted. A
                // relative path is resolved against the base directory.
                PathHandler.Remove(GetPackagePath(tn.Tag));

                ((IPathBasedItem)tn.Tag).PathChanged -= Item_PathChanged;

                string fp;
                if (!System.IO.Path.IsPathRooted(((IPathBasedItem)tn.Tag).Path.ToString()))
                    fp = System.IO.Path.Combine(Manager.Package.BaseDirectory, ((IPathBasedItem)tn.Tag).Path.ToString());
                else
                    fp = ((IPathBasedItem)tn.Tag).Path.ToString();


                DirectoryOperation.DeleteDirectorySync(fp, true);
            }
            else if (tn.Tag is IExternalCode2)
            {
                ((IExternalCode2)tn.Tag).PathChanged -= Item_PathChanged;
            }
            else
            {
                // Items without a path delete the folder named after their node under the folder
                // chain of their ancestors. For example, node "Foo" under "Sub" under "Component"
                // gives base\Component\Sub\Foo, and a root node gives base\Foo.
                var stParentFolders = GetParentPathStrings(tn.Tag);
                string stDeletableDir = string.Empty;
                for (int i = ((stParentFolders.Count() - 1)); i >= 0; i--)
                {
                    if (i == (stParentFolders.Count() - 1))
                        stDeletableDir = System.IO.Path.Combine(Manager.Package.BaseDirectory, stParentFolders[i]);
                    else
                        stDeletableDir = System.IO.Path.Combine(stDeletableDir, stParentFolders[i]);
                }
                stDeletableDir = System.IO.Path.Combine(stParentFolders.Count() == 0 ? Manager.Package.BaseDirectory : stDeletableDir, tn.Text);

                if (Directory.Exists(stDeletableDir))
                {
                    // The folder is first deleted if empty; otherwise it is deleted anyway.
                    if (!DirectoryOperation.DeleteDirectoryIfEmpty(stDeletableDir))
                        DirectoryOperation.DeleteDirectorySync(stDeletableDir);
                }
            }

            // Root nodes belong to the package itself. Nested nodes must sit under a container
            // object, or the removal throws after any files were already deleted.
            if (predecessor == null)
            {
                Manager.Package.RemoveObject(tn.Tag);
                _view.Tree.Nodes.Remove(tn);
            }
            else
            {
                if (tn.Parent.Tag is IContainerObject)
                    (tn.Parent.Tag as IContainerObject).RemoveObject(tn.Tag);
                else
                    throw new Exception(Resources.RemoveOperationIsNotDefinedYet);

                predecessor.Nodes.Remove(tn);
            }
        }
        #endregion

        /// <summary>
        /// Returns the package location for an item's file. An old path, when given, has its
        /// extracted file deleted first. For path-based items and external code, the item's tree
        /// path is mapped to the new file name in PathHandler, unless bAddToCache is false, and the
        /// design context picks the folder from the option. Any other sender gets null.
        /// </summary>
        public string CreateFilePath(object sender, string stFilename, IPath oldPath, PackageDesignerFileOptions opt, bool bAddToCache = true)
        {
            string stNewPath = null;

            if (oldPath != null)
            {
                DirectoryOperation.DeleteFileSync(oldPath.ExtractedLocalPath);
            }

            // The tree path comes from the node texts, so the item's node should be in the tree
            // before this is called.
            string stOldPath = GetPackagePath(sender);

            if (sender is IPathBasedItem)
            {
                if (bAddToCache)
                    PathHandler.AddPath(stOldPath, stFilename);

                stNewPath = _context.CheckDirectory(sender, stFilename, opt);
            }
            else if (sender is IExternalCode2)
            {
                if (bAddToCache)
                    PathHandler.AddPath(stOldPath, stFilename);

                stNewPath = _context.CheckDirectory(sender, stFilename, opt);
            }

            return stNewPath;
        }

        /// <summary>
        /// Returns true when the process bitness matches the path: a 64-bit process needs "\x64\"
        /// in the path, a 32-bit one needs it absent. For example, "a\x64\p.dll" matches only in a
        /// 64-bit process. Only backslash separators are recognised.
        /// </summary>
        private bool DoesPluginMatchOnPlatform(string stPath)
        {
            var x64Dir = "\\x64\\";

            if (ComponentManager.Singleton.Is64BitProcess && stPath.Contains(x64Dir))
            {
                return true;
            }
            else  if (!ComponentManager.Singleton.Is64BitProcess && !stPath.Contains(x64Dir))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reacts to a new path on any path-based item. Plug-ins may get a profile-change item, and
        /// device descriptions get their libraries offered; neither happens while a package is
        /// loading. Afterwards the old extracted file is deleted when the path really changed.
        /// </summary>
        private void Item_PathChanged(object sender, PathChangedEventArgs e)
        {
            if (sender is IPathBasedItem)
            {
                if (sender is IPlugInItem)
                {
                    // A plug-in of the running platform prompts for a profile-change item. The new
                    // item is filled from the plug-in assembly and placed next to the selected
                    // node, which is taken to be the plug-in's own node.
                    if (!_bLoadingPackage && DoesPluginMatchOnPlatform(e.NewPath.ArchivePath) &&
                        _view.ShowMessage(Resources.CreateProfileChange,
                                          Resources.CreateProfileChangeCaption, PromptChoice.YesNo, PromptResult.Yes, "CreateProfileChange") == PromptResult.Yes)
                    {
                        var profilechange = new ProfileChangeItem();
                        // The flag is set only around loading the assembly and building the item;
                        // the finally block clears it even if loading fails.
                        Common.DuringPackageInstallation = true;
                        Assembly a = null;
                        try
                        {
                            a = Assembly.LoadFile(((IPlugInItem)sender).Path.ExtractedLocalPath);
                            object[] attrs = a.GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute), true);
                            // The plug-in GUID is copied only when exactly one PlugInGuidAttribute
                            // is found; the assembly version is always copied.
                            if (attrs != null && attrs.Length == 1)
                            {
                                profilechange.PlugInGuid = ((PlugInGuidAttribute)attrs[0]).Guid;
                            }
                            profilechange.Version = a.GetName().Version;
                            var node = CreateTreeNode(profilechange, profilechange.Kind.ToString().Replace("Item", ""));
                            AddObjectToTree(_view.TreeViewSelectedNode.Parent, node, null);
                            if (_view.TreeViewSelectedNode.Parent.Tag is IContainerObject)
                            {
                                ((IContainerObject)_view.TreeViewSelectedNode.Parent.Tag).AddObject(profilechange);
                            }
                        }
                        finally
                        {
                            Common.DuringPackageInstallation = false;
                        }
                    }
                }
                else if ((sender is DeviceDescriptionItem) && !_bLoadingPackage)
                {
                    // A new device description clears the stored device id, then the libraries it
                    // requires are offered.
                    var dev = sender as DeviceDescriptionItem;
                    dev.DeviceId = null;
                    AddDeviceDescriptionsLibraries(dev);
                }

                // The old file is deleted only when both paths exist, the old one has an extracted
                // location, and the two differ ignoring case.
                if (e.OldPath != null && !string.IsNullOrEmpty(e.OldPath.ExtractedLocalPath) &&
                    e.NewPath != null && !e.OldPath.ToString().ToUpperInvariant().Equals(e.NewPath.ToString().ToUpperInvariant()))
                {
                    DirectoryOperation.DeleteFileSync(e.OldPath.ExtractedLocalPath);
                }
            }
        }

        /// <summary>
        /// Asks whether to add a source library, with No as the default and a "do not show again"
        /// option; returns the user's choice.
        /// </summary>
        internal PromptResult PromptSouceLib()
        {
            return _view.Prompt(Resources.NoteSourceLib, PromptChoice.YesNo, PromptResult.No, Resources.DoNotShowThisMessageAgain, "AddSourceLibPrompt", "AddSourceLibPromptKey");
        }

        /// <summary>
        /// Offers to add the libraries a device description needs. Libraries the collector skipped,
        /// libraries whose file is missing and source libraries the user declines are listed at the
        /// end. That list is shown only after the user accepts the first prompt.
        /// </summary>
        private void AddDeviceDescriptionsLibraries(DeviceDescriptionItem devdesc)
        {
            IList<string> skippedLibs = null;
            LStringBuilder missingLibs = new LStringBuilder();

            var refLibInfos = CollectRequiredLibs(devdesc, out skippedLibs);
            foreach (string skippedLib in skippedLibs)
            {
                missingLibs.AppendLine(skippedLib);
            }

            if (refLibInfos.Any())
            {
                LStringBuilder availableLibs = new LStringBuilder();
                foreach (var refLib in refLibInfos)
                {
                    availableLibs.AppendLine(refLib.DisplayName);
                }

                if (_view.Prompt(string.Format(Resources.AddLibrariesAutomatically2, availableLibs.ToString()), PromptChoice.YesNo, PromptResult.Yes,
                    Resources.DoNotShowThisMessageAgain, "AddDevDescLibraries", "AddLibraries") == PromptResult.Yes)
                {
                    foreach (IManagedLibrary lib in refLibInfos)
                    {
                        string stFilePath = APEnvironment.ManagedLibraryMgr.GetFilePath(lib);

                        // Each library is added only when its file exists. A ".library" file also
                        // needs the user to confirm it through PromptSouceLib.
                        if (AuthFile.Exists(stFilePath))
                        {
                            if (stFilePath.EndsWith(".library", StringComparison.InvariantCultureIgnoreCase) && PromptSouceLib() == PromptResult.No)
                            {
                                missingLibs.AppendLine(lib.DisplayName);
                                continue;
                            }

                            // A library whose display name is already in any component is not
                            // added again.
                            var libItem = new LibraryItem();
                            libItem.Path = new PackagePath(stFilePath, true);

                            //check if a lib with the same name already exists
                            if (IsLibraryAlreadyAdded(libItem.DisplayName))
                                continue;

                            // The node is added, next to the selected node, before CreateFilePath
                            // is called, because the file's folder comes from the node's place in
                            // the tree.
                            var node = CreateTreeNode(libItem, libItem.Kind.ToString().Replace("Item", ""));
                            AddObjectToTree(_view.TreeViewSelectedNode.Parent, node, null);
                            if (_view.TreeViewSelectedNode.Parent.Tag is IContainerObject)
                            {
                                ((IContainerObject)_view.TreeViewSelectedNode.Parent.Tag).AddObject(libItem);
                            }

                            // The file is moved into the package, the item is repointed to it, and
                            // Item_PathChanged is attached only afterwards.
                            stFilePath = CreateFilePath(libItem, stFilePath, null, PackageDesignerFileOptions.Move);
                            libItem.Path = new PackagePath(stFilePath, true);
                            libItem.PathChanged += Item_PathChanged;
                        }
                        else
                        {
                            missingLibs.AppendLine(lib.DisplayName);
                        }
                    }
                    if (missingLibs.Length > 0)
                    {
                        _view.ShowInformation(String.Format(Resources.LibraryiesCouldNotBeAdded, missingLibs.ToString()), "LibrariesCouldNotBeAdded");
                    }
                }
            }
        }

        /// <summary>
        /// Searches every component, nested ones included, for a library item with exactly the same
        /// display name.
        /// </summary>
        private bool IsLibraryAlreadyAdded(string stDisplayName)
        {
            bool bRes = false;
            var all = Manager.Package.GetComponentsRecursively();
            if (all != null && all.Any())
            {
                foreach (var c in all)
                {
                    var items = c.Items;
                    if (items != null && items.Any())
                    {
                        foreach (var item in items)
                        {
                            if (item is LibraryItem && (item as LibraryItem).DisplayName == stDisplayName)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// A culture change recomputes the help file's folder with the Link option; a null path is
        /// passed as empty. Only a non-empty result replaces the item's path.
        /// </summary>
        private void OnlineHelpFileItem_CultureChanged(object sender, EventArgs e)
        {
            bool fp = ((OnlineHelpFileItem)sender).Path == null;

            string stPath = _context.CheckDirectory(sender, fp ? string.Empty : ((OnlineHelpFileItem)sender).Path.ArchivePath, PackageDesignerFileOptions.Link);
            if (!string.IsNullOrEmpty(stPath))
            {
                ((OnlineHelpFileItem)sender).Path = new PackagePath(stPath, true);
            }
        }

        /// <summary>
        /// Does the same for resource files: the folder is recomputed on a culture change, and only
        /// a non-empty result replaces the path.
        /// </summary>
        private void ResourceFileItem_CultureChanged(object sender, EventArgs e)
        {
            bool fp = ((AbstractResourceFileItem)sender).Path == null;

            string stPath = _context.CheckDirectory(sender, fp ? string.Empty : ((AbstractResourceFileItem)sender).Path.ArchivePath, PackageDesignerFileOptions.Link);
            if (!string.IsNullOrEmpty(stPath))
            {
                ((AbstractResourceFileItem)sender).Path = new PackagePath(stPath, true);
            }
        }

        /// <summary>
        /// Builds a submenu header with no click handler; its drop-down entries do the work.
        /// </summary>
        private ToolStripMenuItem CreateToolStripMenuItem(string text)
        {
            var item =
                new ToolStripMenuItem
                {
                    Name = text,
                    Size = new System.Drawing.Size(152, 22),
                    Text = text,
                    Font = _font,
                    ToolTipText = text
                };

            return item;
        }

        /// <summary>
        /// The same rule as CanCopy: every selected object except the tables and the package root
        /// can be deleted.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (_view.TreeViewSelectedNode != null && _view.TreeViewSelectedNode.Tag != null)
                {
                    if (!(_view.TreeViewSelectedNode.Tag is ITable) && !(_view.TreeViewSelectedNode.Tag is IPackage))
                        return true;
                    return false;

                }
                return false;
            }
        }

        /// <summary>
        /// gibt Verzeichnis nach Verzeichnis durch die treeview hierarchie an...
        /// -> Ueberordnungen durchlaufen und aufsteigend ordnen
        /// </summary>
        public string GetPackagePath(object obj)
        {
            // Builds a path relative to the package root: ancestor node texts, outermost first,
            // then the node's own text. An object without a node ends with its type name minus
            // "Item". For example, "Library 2" under "Component" gives "Component\Library 2".
            var arr = GetParentPathStrings(obj);

            string path = string.Empty;

            for (int n = (arr.Count() - 1); n >= 0; n--)
            {
                path = System.IO.Path.Combine(path, arr[n]);
            }

            var node = Manager.GetNodeByTag(obj, _view.Tree.Nodes);
            if (node != null)
                path = System.IO.Path.Combine(path, node.Text);
            else
                path = System.IO.Path.Combine(path, obj.GetType().Name.Replace("Item", ""));


            return path;
        }


        /// <summary>
        /// Works like GetPackagePath but roots the result at the base directory. An object with no
        /// ancestors yields only its node text, without the base directory.
        /// </summary>
        public string GetItemPath(object obj)
        {
            var stParentFolders = Manager.PackageDesignerViewPresenter.GetParentPathStrings(obj);
            string stPath = string.Empty;
            for (int i = ((stParentFolders.Count() - 1)); i >= 0; i--)
            {
                if (i == (stParentFolders.Count() - 1))
                    stPath = System.IO.Path.Combine(Manager.Package.BaseDirectory, stParentFolders[i]);
                else
                    stPath = System.IO.Path.Combine(stPath, stParentFolders[i]);
            }

            var node = Manager.GetNodeByTag(obj, _view.Tree.Nodes);
            if (node != null)
                stPath = System.IO.Path.Combine(stPath, node.Text);
            else
                stPath = System.IO.Path.Combine(stPath, obj.GetType().Name.Replace("Item", ""));

            return stPath;
        }

        /// <summary>
        /// Lists the texts of the node's ancestors, nearest first, by recursing through each
        /// parent's Tag. A root node or an object with no node gives an empty array. For example, a
        /// node under "Sub" under "Component" gives ["Sub","Component"].
        /// </summary>
        public string[] GetParentPathStrings(object obj)
        {
            LList<string> lst = new LList<string>();

            var node = Manager.GetNodeByTag(obj, _view.Tree.Nodes);
            if (node != null && node.Parent != null)
            {
                lst.Add(node.Parent.Text);
            }
            else
            {
                return lst.ToArray();
            }

            lst.AddRange(GetParentPathStrings(node.Parent.Tag));

            return lst.ToArray();
        }

        internal IEnumerable<IManagedLibrary> CollectRequiredLibs(DeviceDescriptionItem deviceItem, out IList<string> skippedLibs)
        {
            // skippedLibs starts as an empty list so callers can always enumerate it. Any
            // collector failure returns no libraries rather than throwing.
            skippedLibs = new List<string>();
            try
            {
                ReferencedLibraryCollector collector = new ReferencedLibraryCollector(deviceItem);
                return collector.Collect(out skippedLibs);
            }
            catch (Exception)
            {
                return Enumerable.Empty<IManagedLibrary>();
            }
        }
        #endregion

    }
}
