/*
 * Hosts a package editor: a tree on the left, and on the right either the property grid or one of
 * two table controls, chosen by the type of the selected node's Tag. Toolbar buttons, right clicks
 * and the host's standard edit commands are turned into events; OnLoad builds a
 * PackageDesignerViewPresenter with this view, registers it with Manager, and that presenter reads
 * the tree, grid and table controls through IPackageDesignerView. The last file name and a saving
 * mode decide whether Save raises SavePackage with a package file path or SavePackageUnzipped.
 * Pending table edits are committed with SaveChanges before saving, validating, installing,
 * uninstalling or leaving a table. Both table controls are assigned only through the interface
 * setters and used without null checks, so they must be set before a node is selected or a save
 * starts.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Darstellung  des Package-Designers, der die Details zu einem zu öffnenden bzw. zu
    /// speichernden Paket anzeigt
    /// </summary>
    [TypeGuid("{5EFEDD97-1CF5-4BD1-9196-1FFA20DEBCD2}")]
    public partial class PackageDesignerView : UserControl, IView, IPackageDesignerView, 
        IHasAssociatedOnlineHelpTopic2
    {
        #region Fields

        //Elementfabriken für die Darstellung des PropertyGrids (Paket-Header, Paket-Details, Properties)
        private List<IElementFactory> _factories = new List<IElementFactory>();

        //Tabellendarstellung für eine Stringtabelle (Übersetzungen)
        private TableControl _tableControlString; 

        //Tabellendarstellung für eine Datentabelle (darzustellende Objekttypen mit Übersetzungen)
        private TableControl _tableControlFile;

        //Filename mit dem ein Package zuletzt gespeichert wurde
        private string _stSaveFilename = string.Empty;        

        /// <summary>
        /// Null until OnLoad runs; CanExecuteStandardCommand reads it without a check, so it relies
        /// on the control having loaded.
        /// </summary>
        private PackageDesignerViewPresenter _presenter;

        #endregion Fields

        /// <summary>
        /// Read together with _stSaveFilename by OnSaveClick: Package raises SavePackage, Unzipped
        /// raises SavePackageUnzipped. New, Open, Save As and Save As Unzipped each set both values
        /// together.
        /// </summary>
        private PackageSavingMode _savingMode = PackageSavingMode.Package;

        #region Delegates

        /// <summary>
        /// Same shape as EventHandler; only StringTableShown uses it.
        /// </summary>
        public delegate void StringTableShownEventHandler(object sender, EventArgs e);

        #endregion Delegates

        #region Events

        /// <summary>
        /// Raised by the Validate button after table edits have been committed.
        /// </summary>
        public event EventHandler CheckPackage;

        /// <summary>
        /// FileEventArgs carries the target file name chosen in the save dialog or remembered from
        /// an earlier save or open.
        /// </summary>
        public event FileOperationEventHandler SavePackage;

        /// <summary>
        /// FileEventArgs carries the remembered target: a folder from Save As Unzipped, or the
        /// .manifest file name after opening one.
        /// </summary>
        public event FileOperationEventHandler SavePackageUnzipped;

        public event EventHandler NewPackage;

        /// <summary>
        /// Raised from OnLoad right after the presenter is created and registered, so a handler
        /// attached in the presenter's constructor is reached.
        /// </summary>
        public event EventHandler CreateFactories;

        public event EventHandler DeleteNode;

        /// <summary>
        /// Raised on a right mouse button press, after the node under the pointer has been
        /// selected.
        /// </summary>
        public event EventHandler DisplayContextMenu;

        /// <summary>
        /// This event and the cut, paste and delete events below are raised by
        /// ExecuteStandardCommand for the matching edit command GUID.
        /// </summary>
        public event EventHandler TreeViewNodeCopy;

        public event EventHandler TreeViewNodePaste;

        public event EventHandler TreeViewNodeCut;

        public event EventHandler TreeViewNodeDelete;

        public event StringTableShownEventHandler StringTableShown;

        /// <summary>
        /// Handlers may throw; OnPackageOpenClick catches the exception, resets the remembered file
        /// name and mode and shows the message.
        /// </summary>
        public event FileOperationEventHandler OpenPackage;

        /// <summary>
        /// Raised, like UninstallPackage, only after SaveTableChanges has run.
        /// </summary>
        public event EventHandler InstallPackage;

        public event EventHandler UninstallPackage;

        /// <summary>
        /// FileEventArgs carries the chosen .projectarchive path; exceptions from handlers are
        /// shown as an error message.
        /// </summary>
        public event FileOperationEventHandler ArchiveToPackage;       

        #endregion Events

        #region PackageDesignerView

        public PackageDesignerView()
        {
            // Must run first: it creates the toolbar buttons whose texts are set next.
            InitializeComponent();

            // These three text-only buttons get their captions from Properties.Resources here,
            // after the designer's ApplyResources calls.
            _tsbInstall.Text = Properties.Resources.InstallButtonText;
            _tsbUninstall.Text = Properties.Resources.UninstallButtonText;
            _tsbAddProjectArchiveItems.Text =
                    Properties.Resources.AddProjectArchiveItemsButtonText;

            _menuStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        /// <summary>
        /// Subscribed to ItemsCollectionEditor.ItemsChanged in OnLoad; refreshing makes the grid
        /// show values changed by the collection editor.
        /// </summary>
        void OnItemsCollectionEditorItemsChanged(object sender, EventArgs e)
        {
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Liste mit Elementfabriken
        /// </summary>
        public List<IElementFactory> Factories
        {
            // The setter replaces the whole list reference, so a CreateFactories handler can
            // either fill the list or supply its own.
            set { _factories = value; }
            get { return _factories; }
        }

        private void InitializeFactories()
        {
            // Same as OnCreateFactories(EventArgs.Empty); called once from OnLoad.
            if (CreateFactories != null)
            {
                CreateFactories(this, EventArgs.Empty);
            }
        }

        #endregion PackageDesignerView

        #region IView Members

        /// <summary>
        /// Anzuzeigender UserControl als Teil der View
        /// </summary>
        public Control Control 
        { 
            // The view is itself the control the host embeds.
            get { return this; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// Caption des UserControl
        /// </summary>
        public string Caption
        {
            get { return Properties.Resources.PackageDesignerCaption; }
        }

        /// <summary>
        /// Beschreibung des UserControl im Window-Menü
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.PackageDesignerDescription; }
        }

        /// <summary>
        /// Icon des UserControl
        /// </summary>
        public Icon SmallIcon
        {
            get { return Properties.Resources.PackageDesigner; }
        }

        public Icon LargeIcon
        {
            // Reuses the small icon; there is no separate large one.
            get { return SmallIcon; }
        }

        /// <summary>
        /// Each of the four edit GUIDs maps to one presenter flag, for example GUID_EDITCOPY
        /// returns _presenter.CanCopy; any other GUID yields false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Common.GUID_EDITCUT)
            {
                return _presenter.CanCut;
            }

            if (commandGuid == Common.GUID_EDITCOPY)
            {
                return _presenter.CanCopy;
            }

            if (commandGuid == Common.GUID_EDITPASTE)
            {
                return _presenter.CanPaste;
            }
            
            if (commandGuid == Common.GUID_EDITDELETE)
            {
                return _presenter.CanDelete;
            }

            return false;
        }

        /// <summary>
        /// Dispatches without consulting CanExecuteStandardCommand; a GUID other than the four edit
        /// commands does nothing.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Common.GUID_EDITCUT)
            {
                Cut();
            }
            else if (commandGuid == Common.GUID_EDITCOPY)
            {
                Copy();
            }
            else if (commandGuid == Common.GUID_EDITPASTE)
            {
                Paste();
            }
            else if (commandGuid == Common.GUID_EDITDELETE)
            {
                Delete();
            }
        }

        /// <summary>
        /// Delete, Paste, Copy and Cut raise the same events as OnTreeViewDelete, OnTreeViewPaste,
        /// OnTreeViewCopy and OnTreeViewCut.
        /// </summary>
        private void Delete()
        {
            if (TreeViewNodeDelete != null)
            {
                TreeViewNodeDelete(this, EventArgs.Empty);
            }
        }

        private void Paste()
        {
            if (TreeViewNodePaste != null)
            {
                TreeViewNodePaste(this, EventArgs.Empty);
            }
        }

        private void Copy()
        {
            if (TreeViewNodeCopy != null)
            {
                TreeViewNodeCopy(this, EventArgs.Empty);
            }
        }

        private void Cut()
        {
            if (TreeViewNodeCut != null)
            {
                TreeViewNodeCut(this, EventArgs.Empty);
            }
        }

        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Floating;
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                // Floating, both auto-hide sides, both docked sides and the client area are all
                // allowed.
                return DockingPosition.Floating
                    | DockingPosition.FirstAutoHide
                    | DockingPosition.LastAutoHide
                    | DockingPosition.First
                    | DockingPosition.Last
                    | DockingPosition.Client;
            }
        }
        #endregion

        #region panel1 event handlers

        private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Runs first so the toolbar states match the new selection before the right panel is
            // changed.
            UpdateStates();

            //Anzeige des richtigen Properties für den Validierungsbutton
            if ((_treeView.SelectedNode.Tag is StringTable
                && ActivePanel2Control is TableControl == false)
                || (!(_treeView.SelectedNode.Tag is StringTable)
                && ActivePanel2Control is TableControl))
            {
                // Example: moving from a string table node to another string table node fails the
                // first test but passes the second, because the node is not a FileTable while a
                // TableControl is shown, so SwapControls re-adds the string table control.
                SwapControls();
                _propertyGrid.SelectedObject = _treeView.SelectedNode.Tag;
            }
            else if ((_treeView.SelectedNode.Tag is FileTable
                && ActivePanel2Control is TableControl == false)
                || (!(_treeView.SelectedNode.Tag is FileTable)
                && ActivePanel2Control is TableControl))
            {
                SwapControls();
                _propertyGrid.SelectedObject = _treeView.SelectedNode.Tag;
            }
            else
            {
                // The grid gets the Tag in every branch, even when a table control is the visible
                // panel.
                _propertyGrid.SelectedObject = _treeView.SelectedNode.Tag;
            }            
        }

        private void OnTreeViewMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                //Im TreeView das zu dem Punkt e.X e.Y gehörede Node anwählen

                TreeNode tn = _treeView.GetNodeAt(e.X, e.Y);
                // Selecting before raising DisplayContextMenu lets handlers read the clicked node
                // through TreeViewSelectedNode; GetNodeAt returns null when no node is under the
                // pointer.
                _treeView.SelectedNode = tn;

                if (DisplayContextMenu != null)
                {
                    DisplayContextMenu(this, EventArgs.Empty);
                }
            }
        }

        private void OnTreeViewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            if (DeleteNode != null)
            {
                DeleteNode(this, EventArgs.Empty);
            }
        }

        #endregion panel1 event handlers

        private void OnNewPackageClick(object sender, EventArgs e)
        {
            // Validate is enabled here because a new package exists even before a node is
            // selected.
            InitNewPackage();
            _tsbValidate.Enabled = true;
        }

        private void InitNewPackage()
        {
            Cursor = Cursors.WaitCursor;

            // Clearing the name with Package mode makes the next Save open the file dialog instead
            // of overwriting the previous file.
            _stSaveFilename = string.Empty;
            _savingMode = PackageSavingMode.Package;

            if (NewPackage != null)
            {
                NewPackage(this, EventArgs.Empty);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Die anzuzeigende View der String- oder Filetable wird angezeigt bzw mit
        /// dem PropertyGrid bei nicht selektierter Tabelle in der Variable einzeln ausgetauscht
        /// </summary>
        public void SwapEditableControl(object sender, EventArgs e)
        {
            // Has an event handler signature so it can be attached to an event; sender and e are
            // ignored.
            SwapControls();
        }

        /// <summary>
        /// Aktuelles Control im Panel2 des SplitContainer zurückliefern
        /// </summary>
        private Control ActivePanel2Control
        {
            // The swap methods clear the panel before adding exactly one control, so index 0 is
            // the only control there; a failed SaveChanges leaves the old one in place.
            get { return splitContainer1.Panel2.Controls[0]; }
        }

        /// <summary>
        /// Das Control im Panel2 des SplitContainers mit einem neuen Control austauschen
        /// </summary>
        private void SwapControls()
        {
            // Leaving a table commits the other table's edits first, and going back to the grid
            // commits both; when a commit returns false the panel is left unchanged.
            if (_treeView.SelectedNode.Tag is StringTable)
            {
                ManageControlsForSelectedStringTable();                              
            }
            else if (_treeView.SelectedNode.Tag is FileTable)
            {
                ManageControlsForSelectedFileTable();
            }
            else
            {
                if (SaveTableChanges())
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(_propertyGrid);
                }
            }            
        }

        private void ManageControlsForSelectedStringTable()
        {
            // Pending edits of the file table are committed before it leaves the panel; a false
            // result keeps the file table shown.
            if (_tableControlFile.SaveChanges())
            {
                 splitContainer1.Panel2.Controls.Clear();

                // The column width hookup is detached while the control is re-parented and
                // attached again once it sits in the panel; the file table branch below does the
                // same.
                _tableControlString.DetachFromColumnWithEvents();                

                 splitContainer1.Panel2.Controls.Add(_tableControlString);

                _tableControlString.AttachToColumnWidthEvents();
            }
        }

        private void ManageControlsForSelectedFileTable()
        {
            if (_tableControlString.SaveChanges())
            {
                splitContainer1.Panel2.Controls.Clear();

                _tableControlFile.DetachFromColumnWithEvents();

                splitContainer1.Panel2.Controls.Add(_tableControlFile);

                _tableControlFile.AttachToColumnWidthEvents();
            }
        }

        private bool SaveTableChanges()
        {
            // The file table is committed first; if it fails, the string table is not tried and
            // false is returned. True only when both commits succeed.
            if (!_tableControlFile.SaveChanges()) 
            {
                return false;
            }

            if (!_tableControlString.SaveChanges())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Auslösen des Events wenn eine Stringtabelle angezeigt wird -> das
        /// Presenter Modul kann dann die ggf. aktuell im Bearbeitungsmodus
        /// befindliche Spalte aktualisieren
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnStringTableShown(System.EventArgs e)
        {
            if (StringTableShown != null)
            {
                StringTableShown(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Button 'Prüfen' im Menü betätigt wird
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCheckPackage(System.EventArgs e)
        {
            // These protected virtual raisers can be overridden, but the click handlers in this
            // class raise the events directly, so an override does not affect them.
            if (CheckPackage != null)
            {
                CheckPackage(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Button 'Speichern' im Menü betätigt wird
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSavePackage(FileEventArgs e)
        {
            // Save raises the same event directly and also sets the wait cursor around it.
            if (SavePackage != null)
            {
                SavePackage(this, e);
            }
        }

        /// <summary>
        /// FileEventArgs may carry a folder path or a .manifest file name, depending on how the
        /// target was chosen.
        /// </summary>
        protected virtual void OnSavePackageUnzipped(FileEventArgs e)
        {
            if (SavePackageUnzipped != null)
            {
                SavePackageUnzipped(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Button 'Öffnen' im Menü betätigt wird
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnOpenPackage(FileEventArgs e)
        {
            if (OpenPackage != null)
            {
                OpenPackage(this, e);
            }
        }
            
        /// <summary>
        /// Auslösen des Events wenn über das Kontext- oder Hauptmenü der
        /// Befehl 'Neues Paket erzeugen' ausgelöst wird
        /// </summary>       
        /// <param name="e"></param>
        protected virtual void OnNewPackage(System.EventArgs e)
        {
            if (NewPackage != null)
            {
                NewPackage(this, e);
            }
        } 

        /// <summary>
        /// Auslösen des Events wenn die Elementfabriken erzeugt werden sollen
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCreateFactories(EventArgs e)
        {
            if (CreateFactories != null)
            {
                CreateFactories(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn im Kontextmenü der Befehl 'Elementknoten löschen'
        /// ausgelöst wird
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDeleteNode(EventArgs e)
        {
            if (DeleteNode != null)
            {
                DeleteNode(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn mit der rechten Maustaste die TreeView darstellung
        /// erfolgt
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDisplayContextMenu(EventArgs e)
        {
            if (DisplayContextMenu != null)
            {
                DisplayContextMenu(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Knoten unter der Mausposition kopiert werden soll
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTreeViewCopy(EventArgs e)
        {
            if (TreeViewNodeCopy != null)
            {
                TreeViewNodeCopy(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Knoten unter der Mausposition eingefügt werden soll
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTreeViewPaste(EventArgs e)
        {
            if (TreeViewNodePaste != null)
            {
                TreeViewNodePaste(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Knoten unter der Mausposition ausgeschnitten werden
        /// soll
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTreeViewCut(EventArgs e)
        {
            if (TreeViewNodeCut != null)
            {
                TreeViewNodeCut(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Knoten unter der Mausposition gelöscht werden soll
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTreeViewDelete(EventArgs e)
        {
            if (TreeViewNodeDelete != null)
            {
                TreeViewNodeDelete(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Button 'Installieren' im Menü betätigt wird
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnInstallPackage(EventArgs e)
        {
            if (InstallPackage != null)
            {
                InstallPackage(this, e);
            }
        }

        /// <summary>
        /// Auslösen des Events wenn der Button 'Deinstallieren' im Menü betätigt wird
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnUninstallPackage(EventArgs e)
        {
            if (UninstallPackage != null)
            {
                UninstallPackage(this, e);
            }
        }

        /// <summary>
        /// Unlike OnProjectToPackageClick, exceptions from handlers are not caught here.
        /// </summary>
        protected virtual void OnArchiveToPackage(FileEventArgs e)
        {
            if (ArchiveToPackage != null)
            {
                ArchiveToPackage(this, e);
            }
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            // Without a loaded package in Manager nothing happens, not even the table commit.
            if (Manager.Package != null)
            {
                // The result is ignored, so the save proceeds even if a table did not commit its
                // edits.
                SaveTableChanges();

                if (string.IsNullOrEmpty(_stSaveFilename)
                    && _savingMode == PackageSavingMode.Package)
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    // The same fixed key is passed to RestoreState before showing the dialog and
                    // to StoreState after OK.
                    Guid guid = new Guid("{5FFB062E-1BE0-41F5-83A7-003F1963DB40}");

                    FileDialogHelper.RestoreState(dlg, guid);

                    // One filter pair: display text before the bar, pattern after it.
                    dlg.Filter = "Package | *.package";
                    dlg.Title = Properties.Resources.SaveFileDialogTitle;

                    var dialogResult = dlg.ShowDialog(APEnvironment.FrameForm);

                    if (dialogResult == DialogResult.OK)
                    {
                        FileDialogHelper.StoreState(dlg, guid);

                        // Save runs before the name is remembered; if a SavePackage handler
                        // throws, _stSaveFilename stays empty and the next Save prompts again.
                        Save(dlg.FileName);
                        _stSaveFilename = dlg.FileName;
                    }
                }
                else if (!string.IsNullOrEmpty(_stSaveFilename))
                {
                    // Example: after opening a .package file, Save writes back to that file
                    // without a dialog.
                    if (_savingMode == PackageSavingMode.Package)
                    {
                        Save(_stSaveFilename);
                    }
                    else if (_savingMode == PackageSavingMode.Unzipped)
                    {
                        // After opening a .manifest this receives that file name, while after Save
                        // As Unzipped it receives a folder path.
                        SaveUnzipped(_stSaveFilename);
                    }
                }
            }            
        }               

        private void Save(string stFilename)
        {
            Cursor.Current = Cursors.WaitCursor;

            if (SavePackage != null)
            {
                SavePackage(this, new FileEventArgs(stFilename));
            }

            Cursor.Current = Cursors.Default;
        }

        private void OnValidateClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Commits table edits so CheckPackage sees them; the commit result is ignored.
            SaveTableChanges();
            
            if (CheckPackage != null)
            {
                CheckPackage(this, EventArgs.Empty);
            }

            Cursor.Current = Cursors.Default;
        }

        #region IPackageDesignerView Members

        /// <summary>
        /// Explicit interface members: these are reachable only through an IPackageDesignerView
        /// reference, such as the one given to the presenter.
        /// </summary>
        TreeNode IPackageDesignerView.TreeViewSelectedNode
        {
            get { return _treeView.SelectedNode; }
        }

        TreeView IPackageDesignerView.Tree
        {
            get { return _treeView; }
        }

        PropertyGrid IPackageDesignerView.PropertyGrid
        {
            get { return _propertyGrid; }
        }

        TableControl IPackageDesignerView.StringTableControl
        {
            get { return _tableControlString; }
            // The only place the string table control is assigned; SwapControls and
            // SaveTableChanges depend on it.
            set { _tableControlString = value; }
        }

        TableControl IPackageDesignerView.FileTableControl
        {
            get { return _tableControlFile; }
            // The only place the file table control is assigned; SwapControls and SaveTableChanges
            // depend on it.
            set { _tableControlFile = value; }
        }        

        #endregion

        private void OnLoad(object sender, EventArgs e)
        {
            _propertyGrid.SetHandle(APEnvironment.FrameForm.Handle);
           
            // The presenter is created and registered with Manager before InitializeFactories, so
            // CreateFactories handlers can reach it through Manager.PackageDesignerViewPresenter.
            _presenter = new PackageDesignerViewPresenter(this);
            Manager.PackageDesignerViewPresenter = _presenter;           

            InitializeFactories();

            ItemsCollectionEditor.ItemsChanged += 
                OnItemsCollectionEditorItemsChanged;

            // Expands the grid's items once it has been set up.
            _propertyGrid.ExpandAllGridItems();
        }

        private void ShowError(string stMessage)
        {
            APEnvironment.Engine.MessageService.Error(stMessage);
        }

        private void OnPackageOpenClick(object sender, EventArgs e)
        {           
            OpenFileDialog dlg = new OpenFileDialog();

            Guid guid = new Guid("{050115F7-D1DE-4E79-9D6A-441D3550A165}");

            FileDialogHelper.RestoreState(dlg, guid);

            dlg.Filter = "Package | *.package|Manifest | *.manifest";
            dlg.Title = Properties.Resources.OpenFileDialogTitle;

            var dialogResult = dlg.ShowDialog(APEnvironment.FrameForm);

            if (dialogResult == DialogResult.OK)
            {
                // Name and mode are set before OpenPackage is raised so a later Save targets the
                // opened file; the catch below undoes both.
                _stSaveFilename = dlg.FileName;

                // Case-insensitive check: "A.MANIFEST" gives Unzipped, any other name, e.g.
                // "a.package", gives Package.
                if (_stSaveFilename.ToLowerInvariant().EndsWith(".manifest"))
                {
                    _savingMode = PackageSavingMode.Unzipped;
                }
                else
                {
                    _savingMode = PackageSavingMode.Package;
                }
                
                // The dialog state is stored even if opening then fails.
                FileDialogHelper.StoreState(dlg, guid);

                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    if (OpenPackage != null)
                    {
                        OpenPackage(this, new FileEventArgs(dlg.FileName));
                    }

                    // Chooses the right panel for whatever node is selected after the package was
                    // loaded.
                    SwapControls();

                    Cursor.Current = Cursors.Default;
                }
                catch (Exception ex)
                {
                    _stSaveFilename = string.Empty;
                    _savingMode = PackageSavingMode.Package;
                    ShowError(ex.Message);
                }
            }
        }

        private void OnInstallClick(object sender, EventArgs e)
        {
            // Commits pending table edits first; the result is ignored.
            SaveTableChanges();

            if (InstallPackage != null)
            {
                InstallPackage(this, EventArgs.Empty);
            }
        }

        private void OnUninstallClick(object sender, EventArgs e)
        {
            // Commits pending table edits first; the result is ignored.
            SaveTableChanges();

            if (UninstallPackage != null)
            {
                UninstallPackage(this, EventArgs.Empty);
            }
        }

        #region IPackageDesignerView Members

        public bool InstallButtonEnabled
        {
            get
            {
                // Read and written by the presenter through IPackageDesignerView to reflect
                // whether installing is possible.
                return _tsbInstall.Enabled;
            }
            set
            {
                _tsbInstall.Enabled = value;
            }
        }

        public bool UninstallButtonEnabled
        {
            get
            {
                return _tsbUninstall.Enabled;
            }
            set
            {
                _tsbUninstall.Enabled = value;
            }
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            // Passes every argument through to the message service unchanged.
            return APEnvironment.MessageService.Prompt(stMessage, choice,
                defaultResult, stStoreResultText, stStoredResultKey, 
                stMessageKey, messageArguments);
        }

        public PromptResult ShowMessage(string stText, string stCaption, PromptChoice choice, PromptResult defaultResult, string stMessageKey)
        {
            // Forwards text, choice, default result and message key to MessageService.Prompt.
            return APEnvironment.MessageService.Prompt(stText, choice, defaultResult, stMessageKey, null);
        }

        public void ShowInformation(string stMessage, string stMessageKey)
        {
            APEnvironment.MessageService.Information(stMessage, stMessageKey, null);
        }        

        #endregion

        private void OnProjectToPackageClick(object sender, EventArgs e)
        {
            // The using block disposes the dialog; unlike open and save, no dialog state is
            // restored or stored for this one.
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {                   
                fileDialog.Filter = "Projectarchive | *.projectarchive";

                fileDialog.Title = Properties.Resources
                    .OpenFileDialogProjectArchiveTitle;

                if (fileDialog.ShowDialog(APEnvironment.FrameForm)
                    == DialogResult.OK)
                {                      
                    try
                    {
                        if (ArchiveToPackage != null)
                        {
                            ArchiveToPackage(this, new FileEventArgs(fileDialog.FileName));
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowError(ex.Message);
                    }
                }
            }
        }

        private void OnTreeViewDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Only a selected node can get custom colors; every other node uses default drawing.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                // Change the color if the TreeView doesn't have focus.
                if (!_treeView.Focused)
                {
                    // While the tree lacks focus the selected node keeps the blue and white colors
                    // that OnTreeViewBeforeSelect also applies.
                    e.Node.BackColor = Color.Blue;
                    e.Node.ForeColor = Color.White;
                }
                else
                
                    e.DrawDefault = true;
                
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void OnTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Restores the outgoing node to white and black so only one node shows the highlight
            // colors.
            if (_treeView.SelectedNode != null)
            {
                _treeView.SelectedNode.BackColor = Color.White;
                _treeView.SelectedNode.ForeColor = Color.Black;
            }

            // The incoming node is colored before the selection changes, so the highlight appears
            // even before the tree redraws it as selected.
            e.Node.BackColor = Color.Blue;
            e.Node.ForeColor = Color.White;
        }      

        private void UpdateStates()
        {
            // Validate follows whether any node is selected.
            var bEnabled = _treeView.SelectedNode != null;

            _tsbValidate.Enabled = bEnabled;
            // Exact type match: a Tag whose type derives from Component disables the button, since
            // GetType is compared rather than using is.
            _tsbAddProjectArchiveItems.Enabled = 
                _treeView.SelectedNode.Tag.GetType() == typeof(Component);
        }

        public string GetOnlineHelpKeyword()
        {
            // No keyword; help is given by URLs only.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // First non-null entry of the list below, which always ends in at least one URL.
            return GetOnlineHelpUrls().FirstOrDefault(url => url != null);
        }

        public IEnumerable<string> GetOnlineHelpUrls()
        {
            var selectedNode = _treeView.SelectedNode;
            // Null when nothing is selected or the Tag offers no help topic.
            var help = selectedNode == null ? null : selectedNode.Tag as IHasAssociatedOnlineHelpTopic;
            if (help is IHasAssociatedOnlineHelpTopic2)
            {
                var urls = ((IHasAssociatedOnlineHelpTopic2)help).GetOnlineHelpUrls();
                // A non-empty URL list from the Tag wins; an empty or null list falls through to
                // the single URL.
                if (urls != null && urls.Any())
                    return urls;
            }
            if (help != null)
            {
                var url = help.GetOnlineHelpUrl();
                if (url != null)
                    return new[] { url };
            }
            // Fallback when the node gives no URL, e.g. a Tag that implements only
            // IHasAssociatedOnlineHelpTopic and returns null.
            return new[] { "ELREVIA_Package_Designer.chm::/PD_Overview.htm" };
        }

        private void OnSaveAsClick(object sender, EventArgs e)
        {
            // Forces the dialog branch of OnSaveClick and Package mode, even for a package that
            // was opened from a .manifest.
            _stSaveFilename = string.Empty;
            _savingMode = PackageSavingMode.Package;

            OnSaveClick(sender, e);
        }

        private void OnSaveAsUnzippedClick(object sender, EventArgs e)
        {
            if (Manager.Package != null)
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.RootFolder = Environment.SpecialFolder.Desktop;

                    if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        // The folder becomes the remembered target with Unzipped mode, so a later
                        // plain Save writes unzipped to the same folder.
                        _stSaveFilename = dlg.SelectedPath;
                        _savingMode = PackageSavingMode.Unzipped;
                        SaveUnzipped(dlg.SelectedPath);
                    }
                }
            }
        }

        private void SaveUnzipped(string stPath)
        {
            if (SavePackageUnzipped != null)
            {
                SavePackageUnzipped(this, new FileEventArgs(stPath));
            }
        }

        /// <summary>
        /// Selects which event a plain Save raises for the remembered target.
        /// </summary>
        private enum PackageSavingMode
        {
            Package,
            Unzipped
        }
    }
}
