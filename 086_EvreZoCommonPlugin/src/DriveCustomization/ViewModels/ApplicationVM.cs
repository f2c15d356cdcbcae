/*
 * Backs the drive-customization screen for one macro as a WPF view model. It exposes the soft-menu
 * tree and the diagram of a DriveCustomizationEditor, and turns user commands into calls on that
 * editor. Each RelayCommand is created on first read and gated by a CanExecute rule. These rules
 * look at the selected soft menu's Id, its IsParameter flag and the ParameterTag values of its
 * children, then pass SelectedSoftMenu and MacroId to the editor. Most bindable properties read
 * and write editor state directly. A 500 ms dispatcher timer and the editor's OnGetObjectToModify
 * event re-raise change notifications, and Dispose stops the timer and detaches from the editor.
 */
namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{

    using EvreZo.Common.Plugin.DriveCustomization.Models;
    using EvreZo.Common.SoftParameters;
    using Seldelio.Common.Command;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Holds one IMacro and reaches the editor through the DriveCustomizationEditor property. The
    /// constructor subscribes to an editor event and starts a timer, so Dispose must be called to
    /// release both.
    /// </summary>
    public class ApplicationVM : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Command fields start null and are filled by their property getters on first read, so
        /// every later read hands the view the same RelayCommand instance.
        /// </summary>
        private RelayCommand newSoftMenuCommand = null;
        private RelayCommand editSoftMenuCommand = null;
        private RelayCommand duplicateSoftMenuCommand = null;
        private RelayCommand deleteSoftMenuCommand = null;
        private RelayCommand addParameterCommand = null;
        private RelayCommand moveToCustomMenuCommand = null;
        private RelayCommand moveToStandardMenuCommand = null;
        private RelayCommand copyToStandardMenuCommand = null;
        private RelayCommand copyToCustomMenuCommand = null;
        private RelayCommand newControlMenuCommand = null;
        private RelayCommand newFavouritesMenuCommand = null;

        /// <summary>
        /// Released in Dispose when it is not null.
        /// </summary>
        ContainerGraphSource graphSource = null;
        /// <summary>
        /// Timer that re-raises ModifyState and IsDirty notifications; Dispose stops it and sets it
        /// to null.
        /// </summary>
        System.Windows.Threading.DispatcherTimer t = null;
        
        /// <summary>
        /// The current selection in the menu tree; every soft-menu command and CanExecute rule
        /// below reads it through SelectedSoftMenu.
        /// </summary>
        private ISoftMenuNew selectedSoftMenu;
        /// <summary>
        /// MacroId, MacroIndex, Name and ToString all dereference this field, so it must be
        /// non-null for those members to work.
        /// </summary>
        private IMacro macro = null;
        
        private object selectedDiagramItem = null;

        /// <summary>
        /// Instance-level bindings filled by SetupCommandBindings and exposed through
        /// CommandBindings for a view to attach.
        /// </summary>
        private readonly CommandBindingCollection commandBindings = new CommandBindingCollection();

        /// <summary>
        /// Static, so the guard in SetupCommandBindings is shared by every ApplicationVM, and class
        /// bindings are registered by the first instance only.
        /// </summary>
        private static bool classCommandBindingsRegistered = false;

        private ISoftValidity selectedSoftValidity = null;

        /// <summary>
        /// Public static routed commands, so markup and other code can refer to them without an
        /// instance.
        /// </summary>
        public static System.Windows.Input.RoutedCommand BringForwardCommand = new System.Windows.Input.RoutedCommand();
        public static System.Windows.Input.RoutedCommand BringToFrontCommand = new System.Windows.Input.RoutedCommand();
        public static System.Windows.Input.RoutedCommand SendBackwardCommand = new System.Windows.Input.RoutedCommand();
        public static System.Windows.Input.RoutedCommand SendToBackCommand = new System.Windows.Input.RoutedCommand();

        private RelayCommand addPictureCommand;
        private RelayCommand removePictureCommand;
        private RelayCommand deleteSelectedDiagramItemCommand;
        #endregion

        #region Commands

        public ICommand NewSoftMenuCommand
        {
            get
            {
                if (newSoftMenuCommand == null)
                {
                    // The execute lambda ignores its argument; CanExecute is re-read from
                    // CanNewSoftMenu whenever the command manager requeries.
                    newSoftMenuCommand = new RelayCommand(() => NewSoftMenu(), () => this.CanNewSoftMenu);
                }
                return newSoftMenuCommand;
            }
        }

        /// <summary>
        /// Returns false when nothing is selected or the Id is one of the five listed values. Other
        /// Ids of 10000 and above, such as 10003, pass this first test. A selected parameter is
        /// also rejected. For a menu, each child that is a parameter must carry one of the four
        /// listed tags. Any other parameter child disables the command, and a menu with no
        /// parameter children is accepted. Example: children with tags 1188 then 500 skip the first
        /// and return false at the second.
        /// </summary>
        private bool CanNewSoftMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    if (SelectedSoftMenu.Id == 10001 || SelectedSoftMenu.Id == 10002 ||
                        SelectedSoftMenu.Id == 10005 || SelectedSoftMenu.Id == 10008 || SelectedSoftMenu.Id == 10009)
                    { return false; }

                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        //Check Parameter doesn't exist in a menu that we are going to create a custom for
                        foreach (ISoftMenuNew menu in SelectedSoftMenu.Children)
                        {
                            if (menu.IsParameter == true)
                            {
                                if (menu.ParameterTag == 1188 || menu.ParameterTag == 1270 || menu.ParameterTag == 1311 || menu.ParameterTag == 1352 )
                                { continue; }
                                else return false;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The null test also covers direct callers, since CanNewSoftMenu only guards the command
        /// path. The editor receives the selection together with this macro's id.
        /// </summary>
        public void NewSoftMenu()
        {
            //SelectedSoftMenu should not be null because we have checked it before the command is called, but just in case.
            if (SelectedSoftMenu != null)
            {
                //Add the new soft menu
                DriveCustomizationEditor.NewSoftMenu(SelectedSoftMenu, this.MacroId);
            }
        }


        public ICommand NewControlMenuCommand
        {
            get
            {
                if (newControlMenuCommand == null)
                {
                    // The Control and Favourites commands share CanNewSpecialMenu and
                    // NewControlMenu and differ only in the string passed.
                    newControlMenuCommand = new RelayCommand(() => NewControlMenu("Control"), () => this.CanNewSpecialMenu);
                }
                return newControlMenuCommand;
            }
        }

        public ICommand NewFavouritesMenuCommand
        {
            get
            {
                if (newFavouritesMenuCommand == null)
                {
                    newFavouritesMenuCommand = new RelayCommand(() => NewControlMenu("Favourites"), () => this.CanNewSpecialMenu);
                }
                return newFavouritesMenuCommand;
            }
        }

        /// <summary>
        /// The order of tests matters. First, the five rejected Ids return false. Next, 10002,
        /// 10004, 10005 and 10007 return true before the IsParameter and children checks are
        /// reached. 10002 and 10005 are refused by CanNewSoftMenu but accepted here. Every other Id
        /// goes through the same child-tag scan as CanNewSoftMenu.
        /// </summary>
        private bool CanNewSpecialMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    if (SelectedSoftMenu.Id == 10001 || SelectedSoftMenu.Id == 10003 ||
                        SelectedSoftMenu.Id == 10006 || SelectedSoftMenu.Id == 10008 || SelectedSoftMenu.Id == 10009)
                    { return false; }

                    if (SelectedSoftMenu.Id == 10002 || SelectedSoftMenu.Id == 10004 ||
                        SelectedSoftMenu.Id == 10005 || SelectedSoftMenu.Id == 10007)
                    { return true; }

                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        //Favourites and Control Screen menus can only be added without parameters, so we need to check that there aren't other parameters already
                        foreach (ISoftMenuNew menu in SelectedSoftMenu.Children)
                        {
                            if (menu.IsParameter == true)
                            {
                                if (menu.ParameterTag == 1188 || menu.ParameterTag == 1270 || menu.ParameterTag == 1311 || menu.ParameterTag == 1352)
                                { continue; }
                                else return false;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        public void NewControlMenu(string specialMenuType)
        {
            // Maps the string to a SpecialMenus value. An unrecognised string matches no case and
            // nothing is created. SelectedSoftMenu is passed as it stands, and on the command path
            // CanNewSpecialMenu keeps it non-null.
            switch (specialMenuType)
            {
                case "Control":
                    DriveCustomizationEditor.NewSpecialMenu(SelectedSoftMenu, this.MacroId, EvreZo.Common.Plugin.DriveCustomization.DriveCustomizationEditor.SpecialMenus.Control_Screen);
                    break;
                case "Favourites":
                    DriveCustomizationEditor.NewSpecialMenu(SelectedSoftMenu, this.MacroId, EvreZo.Common.Plugin.DriveCustomization.DriveCustomizationEditor.SpecialMenus.Favourites);
                    break;
                default:
                    break;
            }
        }

        public ICommand EditSoftMenuCommand
        {
            get
            {
                if (editSoftMenuCommand == null)
                {
                    editSoftMenuCommand = new RelayCommand(() => EditSoftMenu(), () => this.CanEditSoftMenu);
                }
                return editSoftMenuCommand;
            }
        }

        /// <summary>
        /// Editable only when the selection is a menu rather than a parameter and its Id is below
        /// 10000. Example: Id 42 gives true, while Id 10000 or any parameter gives false.
        /// </summary>
        private bool CanEditSoftMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    if ((SelectedSoftMenu.IsParameter == false) && (SelectedSoftMenu.Id < 10000))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void EditSoftMenu()
        {
            DriveCustomizationEditor.EditSoftMenu(SelectedSoftMenu);
        }

        public ICommand DuplicateSoftMenuCommand
        {
            get
            {
                if (duplicateSoftMenuCommand == null)
                {
                    duplicateSoftMenuCommand = new RelayCommand(() => DuplicateSoftMenu(), () => this.CanDuplicateSoftMenu);
                }
                return duplicateSoftMenuCommand;
            }
        }

        /// <summary>
        /// Same rule as CanEditSoftMenu: a non-parameter entry with an Id below 10000.
        /// </summary>
        private bool CanDuplicateSoftMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    if ((SelectedSoftMenu.IsParameter == false) && (SelectedSoftMenu.Id < 10000))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void DuplicateSoftMenu()
        {
            DriveCustomizationEditor.DuplicateSoftMenu(SelectedSoftMenu);
        }

        public ICommand DeleteSoftMenuCommand
        {
            get
            {
                if (deleteSoftMenuCommand == null)
                {
                    deleteSoftMenuCommand = new RelayCommand(() => DeleteSoftMenu(true), () => this.CanDeleteSoftMenu);
                }
                return deleteSoftMenuCommand;
            }
        }

        /// <summary>
        /// Unlike edit and duplicate, there is no IsParameter test, so a parameter entry with an Id
        /// below 10000 can also be deleted.
        /// </summary>
        private bool CanDeleteSoftMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    // Custom menu only
                    if (SelectedSoftMenu.Id < 10000)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Deletes the current selection. confirmYesNo is forwarded to the editor, and the routed
        /// Delete handler also calls this overload with true.
        /// </summary>
        public void DeleteSoftMenu(bool confirmYesNo = true)
        {
            DriveCustomizationEditor.DeleteSoftMenu(SelectedSoftMenu, confirmYesNo);
        }

        /// <summary>
        /// Targets a given entry instead of the selection, for callers that delete something other
        /// than what is selected.
        /// </summary>
        public void DeleteSoftMenu(ISoftMenuNew softMenuToDelete, bool confirmYesNo = true)
        {
            DriveCustomizationEditor.DeleteSoftMenu(softMenuToDelete, confirmYesNo);
        }

        
        public ICommand AddParameterCommand
        {
            get
            {
                if (addParameterCommand == null)
                {
                    addParameterCommand = new RelayCommand(() => AddParameter(), () => this.CanAddParameter);
                }
                return addParameterCommand;
            }
        }

        /// <summary>
        /// Requires a non-parameter entry with an Id below 10000. The four listed tags act the
        /// opposite way from the rules above: a parameter child carrying any of them blocks the
        /// command, while other parameter tags are ignored. Example: a child with tag 1270 gives
        /// false, and one with tag 500 gives true.
        /// </summary>
        private bool CanAddParameter
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    // Custom menu only
                    if (SelectedSoftMenu.Id >= 10000)
                    { return false; }

                    
                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        foreach (ISoftMenuNew menu in SelectedSoftMenu.Children)
                        {
                            if (menu.IsParameter == true)
                            {
                                if (menu.ParameterTag == 1188 || menu.ParameterTag == 1270 || menu.ParameterTag == 1311 || menu.ParameterTag == 1352)
                                { return false; }
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        public void AddParameter()
        {
            DriveCustomizationEditor.AddParameterToMenu(SelectedSoftMenu);
        }



        public ICommand MoveToCustomMenuCommand
        {
            get
            {
                if (moveToCustomMenuCommand == null)
                {
                    moveToCustomMenuCommand = new RelayCommand(() => MoveToCustomMenu(), () => this.CanMoveToCustomMenu);
                }
                return moveToCustomMenuCommand;
            }
        }

        /// <summary>
        /// The move-to-custom, move-to-standard, copy-to-custom and copy-to-standard rules below
        /// all apply this same test: a selected non-parameter entry with an Id below 10000.
        /// </summary>
        private bool CanMoveToCustomMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    // Custom menu only
                    if (SelectedSoftMenu.Id >= 10000)
                    { return false; }

                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void MoveToCustomMenu()
        {
            // Passes the selection to the editor, which carries out the move.
            DriveCustomizationEditor.MoveToCustomMenu(SelectedSoftMenu);
        }

        public ICommand MoveToStandardMenuCommand
        {
            get
            {
                if (moveToStandardMenuCommand == null)
                {
                    moveToStandardMenuCommand = new RelayCommand(() => MoveToStandardMenu(), () => this.CanMoveToStandardMenu);
                }
                return moveToStandardMenuCommand;
            }
        }

        private bool CanMoveToStandardMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    // Custom menu only
                    if (SelectedSoftMenu.Id >= 10000)
                    { return false; }

                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void MoveToStandardMenu()
        {
            // Passes the selection to the editor, which carries out the move.
            DriveCustomizationEditor.MoveToStandardMenu(SelectedSoftMenu);
        }

        public ICommand CopyToCustomMenuCommand
        {
            get
            {
                if (copyToCustomMenuCommand == null)
                {
                    copyToCustomMenuCommand = new RelayCommand(() => CopyToCustomMenu(), () => this.CanCopyToCustomMenu);
                }
                return copyToCustomMenuCommand;
            }
        }

        private bool CanCopyToCustomMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    // Custom menu only
                    if (SelectedSoftMenu.Id >= 10000)
                    { return false; }

                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void CopyToCustomMenu()
        {
            // Passes the selection to the editor, which carries out the copy.
            DriveCustomizationEditor.CopyToCustomMenu(SelectedSoftMenu);
        }

        public ICommand CopyToStandardMenuCommand
        {
            get
            {
                if (copyToStandardMenuCommand == null)
                {
                    copyToStandardMenuCommand = new RelayCommand(() => CopyToStandardMenu(), () => this.CanCopyToStandardMenu);
                }
                return copyToStandardMenuCommand;
            }
        }

        private bool CanCopyToStandardMenu
        {
            get
            {
                if (SelectedSoftMenu != null)
                {
                    // Custom menu only
                    if (SelectedSoftMenu.Id >= 10000)
                    { return false; }

                    if (SelectedSoftMenu.IsParameter == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void CopyToStandardMenu()
        {
            // Passes the selection to the editor, which carries out the copy.
            DriveCustomizationEditor.CopyToStandardMenu(SelectedSoftMenu);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Asked of the editor for this MacroId on every read, so RefreshDiagram only needs to
        /// raise a notification for bindings to fetch it again. Returns null once Dispose has
        /// cleared the editor.
        /// </summary>
        public Telerik.Windows.Diagrams.Core.IGraphSource DiagramGraphSource
        {
            get
            {
                if (DriveCustomizationEditor != null)
                {
                    return DriveCustomizationEditor.DiagramGraphSource(MacroId);
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The flag is stored on the editor, not in this object, so any other code sharing the
        /// editor sees the same value.
        /// </summary>
        public bool IsCustomGkpWizard
        {
            get { return DriveCustomizationEditor.IsCustomGkpWizard; }
            set
            {
                DriveCustomizationEditor.IsCustomGkpWizard = value;
                OnPropertyChanged("IsCustomGkpWizard");
            }
        }

        /// <summary>
        /// SoftMenus is also notified because its getter uses this flag to decide which top-level
        /// menus are shown.
        /// </summary>
        public bool IsCustomTopMenu
        {
            get { return DriveCustomizationEditor.IsCustomTopMenu; }
            set
            {
                DriveCustomizationEditor.IsCustomTopMenu = value;
                OnPropertyChanged("IsCustomTopMenu");
                OnPropertyChanged("SoftMenus");
            }
        }

        /// <summary>
        /// Read-only here; views learn of changes through the notification raised on each timer
        /// tick.
        /// </summary>
        public bool IsDirty
        {
            get { return DriveCustomizationEditor.IsDirty; }
        }

        public bool IsGridVisible
        {
            get { return DriveCustomizationEditor.IsGridVisible; }
            set
            {
                DriveCustomizationEditor.IsGridVisible = value;
                OnPropertyChanged("IsGridVisible");
            }
        }

        public bool IsPanMode
        {
            get { return DriveCustomizationEditor.IsPanMode; }
            set
            {
                DriveCustomizationEditor.IsPanMode = value;
                OnPropertyChanged("IsPanMode");
            }
        }

        public bool IsSnapToGrid
        {
            get { return DriveCustomizationEditor.IsSnapToGrid; }
            set
            {
                DriveCustomizationEditor.IsSnapToGrid = value;
                OnPropertyChanged("IsSnapToGrid");
            }
        }

        /// <summary>
        /// Renders the editor's IsToModify as text. Any exception on the way, for example from a
        /// null MetaObject, yields "Unknown" instead.
        /// </summary>
        public string ModifyState
        {
            get
            {
                try
                {
                    return (DriveCustomizationEditor.MetaObject.IsToModify).ToString();
                }
                catch
                {
                    return "Unknown";
                }
            }
        }

        public IMacro Macro
        {
            get { return macro; }
            set { macro = value; }
        }

        /// <summary>
        /// Narrowed to ushort because that is the type the editor calls in this class take.
        /// </summary>
        public ushort MacroId
        {
            get { return (ushort)macro.Id; }
        }

        public int MacroIndex
        {
            get { return macro.Index; }
        }

        public override string Name
        {
            get { return macro.Name; }
            set
            {
                macro.Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// A fixed page size of 970 by 510, built anew on each read.
        /// </summary>
        public Size PdqPageSize
        {
            get { return new Size(970, 510); }
        }

        public object SelectedDiagramItem
        {
            get { return selectedDiagramItem; }
            set
            {
                selectedDiagramItem = value;
                OnPropertyChanged("SelectedDiagramItem");
            }
        }

        /// <summary>
        /// Reading this property has side effects. The editor is filtered to this MacroId, and
        /// ShowSoftMenu is rewritten on every top-level menu before the editor's collection is
        /// returned. Raising a SoftMenus notification therefore reapplies both steps.
        /// </summary>
        public ObservableCollection<ISoftMenuNew> SoftMenus
        {
            get
            {

                if (DriveCustomizationEditor != null)
                {
                    DriveCustomizationEditor.FilterSoftMenuByApplication(MacroId);

                    // In custom top-menu mode only Ids 10000 and 10010 stay visible; otherwise
                    // everything except 10000 is shown. So 10010 is visible in both modes.
                    if (IsCustomTopMenu)
                    {
                        foreach (var menu in DriveCustomizationEditor.SoftMenuHierarchical)
                        {
                            if (menu.Id == 10000 || menu.Id == 10010)
                            {
                                (menu as SoftMenuNew).ShowSoftMenu = true;
                            }
                            else
                            {
                                (menu as SoftMenuNew).ShowSoftMenu = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (var menu in DriveCustomizationEditor.SoftMenuHierarchical)
                        {
                            if (menu.Id == 10000)
                            {
                                (menu as SoftMenuNew).ShowSoftMenu = false;
                            }
                            else
                            {
                                (menu as SoftMenuNew).ShowSoftMenu = true;
                            }
                        }
                    }
                    return DriveCustomizationEditor.SoftMenuHierarchical;
                }
                else return null;
            }
        }


        /// <summary>
        /// Internal hooks that let editor-side code push notifications for properties whose values
        /// live in the editor.
        /// </summary>
        internal void RefreshDiagram()
        {
            OnPropertyChanged("DiagramGraphSource");
        }

        internal void RefreshMacroIdAndName()
        {
            OnPropertyChanged("MacroId");
            OnPropertyChanged("Name");
        }

        internal void RefreshMenus()
        {
            OnPropertyChanged("SoftMenus");
        }

        /// <summary>
        /// Returned straight from the editor, so toolbox changes made there reach the view through
        /// that collection.
        /// </summary>
        public ObservableCollection<ToolBox> ToolBoxes
        {
            get { return this.DriveCustomizationEditor.DiagramToolBoxItems; }
        }

        /// <summary>
        /// Before the validity rule is exposed, the setter hands it the editor. When the new
        /// selection is null or has no rule, SelectedSoftValidity keeps its previous value.
        /// </summary>
        public ISoftMenuNew SelectedSoftMenu
        {
            get { return selectedSoftMenu; }
            set
            {
                selectedSoftMenu = value;
                if (selectedSoftMenu != null && selectedSoftMenu.SoftValidityRule != null)
                {
                    selectedSoftMenu.SoftValidityRule.DriveCustomizationEditor = DriveCustomizationEditor;
                    SelectedSoftValidity = selectedSoftMenu.SoftValidityRule;
                }
                OnPropertyChanged("SelectedSoftMenu");
            }
        }

        public ISoftValidity SelectedSoftValidity
        {
            get { return selectedSoftValidity; }
            set
            {
                selectedSoftValidity = value;
                OnPropertyChanged("SelectedSoftValidity");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The editor must be assigned before the subscription and SetupCommandBindings use it. The
        /// DispatcherTimer belongs to the constructing thread's dispatcher, so its ticks run on
        /// that thread, every 500 ms.
        /// </summary>
        public ApplicationVM(IMacro macro, DriveCustomizationEditor driveCustomizationEditor)
        {
            this.macro = macro;
            DriveCustomizationEditor = driveCustomizationEditor;
            DriveCustomizationEditor.OnGetObjectToModify += DriveCustomizationEditor_OnGetObjectToModify;
            SetupCommandBindings();

            t = new System.Windows.Threading.DispatcherTimer();
            t.Interval = new System.TimeSpan(0, 0, 0, 0, 500);
            t.Tick += new System.EventHandler(t_Tick);
            t.Start();
        }

        /// <summary>
        /// The editor raises this when it gets its object to modify; re-raising SoftMenus makes the
        /// view re-read and re-filter the tree.
        /// </summary>
        private void DriveCustomizationEditor_OnGetObjectToModify(object sender, System.EventArgs e)
        {
            //refresh defaults if using a windows/macro
            OnPropertyChanged("SoftMenus");
        }

        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Notifies unconditionally on every tick whether or not either value changed, so the view
        /// re-reads both values twice a second.
        /// </summary>
        private void t_Tick(object sender, System.EventArgs e)
        {
            this.OnPropertyChanged("ModifyState");
            this.OnPropertyChanged("IsDirty");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Forwards to the private overload, which does all the release work.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Stops and unhooks the timer, then detaches from the editor. Unhooking with a new
        /// delegate instance works because delegates compare equal by target and method. Once
        /// DriveCustomizationEditor is null, DiagramGraphSource and SoftMenus return null.
        /// </summary>
        private void Dispose(bool disposing)
        {
            t.Stop();
            t.Tick -= new System.EventHandler(t_Tick);
            t = null;

            if (graphSource != null)
            {
                graphSource.Dispose();
            }

            if (DriveCustomizationEditor != null)
            {
                DriveCustomizationEditor.OnGetObjectToModify -= DriveCustomizationEditor_OnGetObjectToModify;
                DriveCustomizationEditor = null;
            }
        }

        /// <summary>
        /// Joins MacroId and Name with a space; for example, Id 3 and name "Main" give "3 Main".
        /// </summary>
        public override string ToString()
        {
            return this.MacroId.ToString() + " " + this.Name;
        }

        public ICommand AddPictureCommand
        {
            get
            {
                if (addPictureCommand == null)
                {
                    addPictureCommand = new RelayCommand(() => AddPicture(), () => this.CanAddPicture);
                }
                return addPictureCommand;
            }
        }

        /// <summary>
        /// Enabled when the selected diagram item is a picture proxy, whether or not it already
        /// holds an image.
        /// </summary>
        private bool CanAddPicture
        {
            get
            {
                if (SelectedDiagramItem is IPictureDiagramItemProxy)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Opens a file dialog filtered to PNG, JPG, JPEG and GIF files. On OK the chosen file is
        /// loaded into a System.Drawing.Bitmap with colour correction enabled (useIcm true) and
        /// assigned to the proxy. If the dialog is cancelled the proxy is left unchanged.
        /// </summary>
        public void AddPicture()
        {
            IPictureDiagramItemProxy pictureDiagramItem = SelectedDiagramItem as IPictureDiagramItemProxy;

            if (pictureDiagramItem != null)
            {
                // Configure open file dialog box
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.RestoreDirectory = true;
                dlg.DefaultExt = ".bmp"; // Required file extension 
                dlg.Filter = "PNG Files (*.png)|*.png|JPG Files (*.jpg)|*.jpg|JPEG Files (*.jpeg)|*.jpeg|GIF Files (*.gif)|*.gif"; // Filter files by extension 

                // Show open file dialog box 
                bool? result = dlg.ShowDialog();

                // Process open file dialog box results 
                if (result == true)
                {
                    // Open document 
                    pictureDiagramItem.BitmapImage = new System.Drawing.Bitmap(dlg.FileName, true);
                }
            }
        }

        public ICommand RemovePictureCommand
        {
            get
            {
                if (removePictureCommand == null)
                {
                    removePictureCommand = new RelayCommand(() => RemovePicture(), () => this.CanRemovePicture);
                }
                return removePictureCommand;
            }
        }

        /// <summary>
        /// Enabled only when a picture proxy is selected and it currently holds a bitmap, so
        /// RemovePicture always has something to clear.
        /// </summary>
        private bool CanRemovePicture
        {
            get
            {
                if (SelectedDiagramItem is IPictureDiagramItemProxy)
                {
                    if ((SelectedDiagramItem as IPictureDiagramItemProxy).BitmapImage != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Besides clearing the bitmap, this resets Height and Width to NaN rather than keeping the
        /// old picture's size.
        /// </summary>
        public void RemovePicture()
        {
            IPictureDiagramItemProxy pictureDiagramItem = SelectedDiagramItem as IPictureDiagramItemProxy;

            if (pictureDiagramItem != null)
            {
                pictureDiagramItem.BitmapImage = null;
                pictureDiagramItem.Height = double.NaN;
                pictureDiagramItem.Width = double.NaN;
            }
        }

        public ICommand DeleteSelectedDiagramItemCommand
        {
            get
            {
                if (deleteSelectedDiagramItemCommand == null)
                {
                    deleteSelectedDiagramItemCommand = new RelayCommand(() => DeleteSelectedDiagramItem(), () => this.CanDeleteSelectedDiagramItem);
                }
                return deleteSelectedDiagramItemCommand;
            }
        }

        private bool CanDeleteSelectedDiagramItem
        {
            get
            {
                return true;
            }
        }

        public void DeleteSelectedDiagramItem()
        {
        }

        #endregion

        #region RoutedCommands

        /// <summary>
        /// The routed Delete removes the selected soft menu with confirmation. Its CanDelete
        /// reports true without consulting CanDeleteSoftMenu.
        /// </summary>
        private void Delete(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteSoftMenu(true);
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Cut(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanCut(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Copy(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Paste(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void BringForward(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanBringForward(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void BringToFront(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanBringToFront(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SendBackward(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanSendBackward(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SendToBack(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanSendToBack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Each command is bound twice: once as a class binding for the ApplicationVM type,
        /// registered once per process, and once in the instance collection that the view attaches.
        /// </summary>
        private void SetupCommandBindings()
        {
            // Each CommandBinding pairs a command with this instance's handlers; these objects go
            // into the instance collection at the end.
            CommandBinding binding_Generic_Delete = new CommandBinding(ApplicationCommands.Delete, this.Delete, this.CanDelete);
            CommandBinding binding_Generic_Cut = new CommandBinding(ApplicationCommands.Cut, this.Cut, this.CanCut);
            CommandBinding binding_Generic_Copy = new CommandBinding(ApplicationCommands.Copy, this.Copy, this.CanCopy);
            CommandBinding binding_Generic_Paste = new CommandBinding(ApplicationCommands.Paste, this.Paste, this.CanPaste);
            CommandBinding binding_Generic_BringForward = new CommandBinding(BringForwardCommand, this.BringForward, this.CanBringForward);
            CommandBinding binding_Generic_BringToFront = new CommandBinding(BringToFrontCommand, this.BringToFront, this.CanBringToFront);
            CommandBinding binding_Generic_SendBackward = new CommandBinding(SendBackwardCommand, this.SendBackward, this.CanSendBackward);
            CommandBinding binding_Generic_SendToBack = new CommandBinding(SendToBackCommand, this.SendToBack, this.CanSendToBack);

            // Class bindings are static per type, so they are registered once and forward to the
            // instance that raised the command.
            if (!classCommandBindingsRegistered)
            {
                // The flag is set before registering, and the class bindings forward to whichever
                // ApplicationVM raised the command.
                classCommandBindingsRegistered = true;
                RegisterClassBinding(ApplicationCommands.Delete, (vm, s, e) => vm.Delete(s, e), (vm, s, e) => vm.CanDelete(s, e));
                RegisterClassBinding(ApplicationCommands.Cut, (vm, s, e) => vm.Cut(s, e), (vm, s, e) => vm.CanCut(s, e));
                RegisterClassBinding(ApplicationCommands.Copy, (vm, s, e) => vm.Copy(s, e), (vm, s, e) => vm.CanCopy(s, e));
                RegisterClassBinding(ApplicationCommands.Paste, (vm, s, e) => vm.Paste(s, e), (vm, s, e) => vm.CanPaste(s, e));
                RegisterClassBinding(BringForwardCommand, (vm, s, e) => vm.BringForward(s, e), (vm, s, e) => vm.CanBringForward(s, e));
                RegisterClassBinding(BringToFrontCommand, (vm, s, e) => vm.BringToFront(s, e), (vm, s, e) => vm.CanBringToFront(s, e));
                RegisterClassBinding(SendBackwardCommand, (vm, s, e) => vm.SendBackward(s, e), (vm, s, e) => vm.CanSendBackward(s, e));
                RegisterClassBinding(SendToBackCommand, (vm, s, e) => vm.SendToBack(s, e), (vm, s, e) => vm.CanSendToBack(s, e));
            }

            // Runs for every new instance, so each view model's own collection holds all eight
            // bindings.
            CommandBindings.Add(binding_Generic_Delete);
            CommandBindings.Add(binding_Generic_Cut);
            CommandBindings.Add(binding_Generic_Copy);
            CommandBindings.Add(binding_Generic_Paste);
            CommandBindings.Add(binding_Generic_BringForward);
            CommandBindings.Add(binding_Generic_BringToFront);
            CommandBindings.Add(binding_Generic_SendBackward);
            CommandBindings.Add(binding_Generic_SendToBack);
        }

        /// <summary>
        /// The collection a view attaches so routed commands raised inside it reach this instance's
        /// handlers.
        /// </summary>
        public CommandBindingCollection CommandBindings
        {
            get { return this.commandBindings; }
        }

        /// <summary>
        /// Wraps both handlers so the sender is cast to ApplicationVM first. For a sender of any
        /// other type neither handler runs, so CanExecute keeps its default of false.
        /// </summary>
        private static void RegisterClassBinding(ICommand command, System.Action<ApplicationVM, object, ExecutedRoutedEventArgs> executed, System.Action<ApplicationVM, object, CanExecuteRoutedEventArgs> canExecute)
        {
            System.Windows.Input.CommandManager.RegisterClassCommandBinding(typeof(ApplicationVM), new CommandBinding(command,
                (s, e) => { ApplicationVM vm = s as ApplicationVM; if (vm != null) executed(vm, s, e); },
                (s, e) => { ApplicationVM vm = s as ApplicationVM; if (vm != null) canExecute(vm, s, e); }));
        }

        #endregion





    }
}
