/*
 * Binds one wizard page of a WPF editor to the shared wizard manager. Most properties read
 * straight through to the manager, while a few child view models are built lazily and disposed
 * when their tab, drive, project or page goes away. Manager events are turned into property change
 * notifications so the view re-reads the affected bindings, and a one-second dispatcher timer
 * re-announces the visible parameter counts. User actions are exposed as cached relay commands
 * that forward to the manager, and several of them swallow exceptions. EnteringPage builds the
 * hardware summary and attaches the events; LeavingPage detaches them, logs out and disposes the
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LogicObject;
using Hashtable = System.Collections.Hashtable;

using EvreZo.Common;
using EvreZo.Common.ProjectTemplates;
using EvreZo.Common.SoftParameters;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.Model.Managers;
using EvreZo.Inverter.BrilaVia.View;
using EvreZo.Inverter.BrilaVia.View.Windows;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    /// <summary>
    /// The wizardManager used throughout is passed to the base constructor. Pass-through properties
    /// read it live on every get, so the view only sees a new value after a change notification for
    /// that property name is raised.
    /// </summary>
    public class ApplicationIdeVM : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        /// <summary>
        /// Created once in the constructor and never replaced. The FBHelpViewModel getter refreshes
        /// its graphic on each read instead of building a new instance.
        /// </summary>
        FBHelpViewModel fBHelpViewModel;

        /// <summary>
        /// Wrappers whose Source is pointed at the manager's current collection each time the
        /// matching property is read. A new manager collection therefore gets a fresh view without
        /// this field being replaced.
        /// </summary>
        private CollectionViewSource diagramItemsCvs = new CollectionViewSource();
        private CollectionViewSource applicationMenuCvs = new CollectionViewSource();

        /// <summary>
        /// Each command is created on the first read of its property and cached, so the view always
        /// binds to the same command instance.
        /// </summary>
        private RelayCommand addDriveByIpAddressCommand;
        private RelayCommand openApplicationManualCommand;
        private RelayCommand rebuildCommand;
        private RelayCommand<string> openRecentProjectCommand;
        private RelayCommand openCompilerOptionsCommand;
        private RelayCommand deviceRepositoryCommand;
        private RelayCommand manageGatewaysCommand;
        private RelayCommand startDetectionCommand;
        private RelayCommand flashSelectedDriveGKPCommand;

        private DriveHardwareSummaryViewModel driveHardwareSummaryViewModel;

        /// <summary>
        /// Default view over the manager's drive list, grouped by gateway name. It is built on
        /// first read of FoundDrives and dropped by ClearFoundDrives, so the grouping is set up
        /// again on the next read.
        /// </summary>
        private ICollectionView foundDrives;
        private IDiagramItem selectedDiagramItem;
        private IMenuItem selectedSoftMenu;
        /// <summary>
        /// Starts on tab 1. The value 3 is the only tab for which the parameter menu and browser
        /// view models are created.
        /// </summary>
        private int selectedTabIndex = 1;
        private bool messagePanelExpanded = false;
        private ICollectionView industries;
        private ParameterMenuVM parameterMenuVM;
        private ParameterBrowserVM parameterBrowserVM;
        private DriveScopeVM driveScopeVM;
        /// <summary>
        /// Created by the first AttachEvents call and reused afterwards. DetachEvents stops it and
        /// removes its handler without discarding it.
        /// </summary>
        private DispatcherTimer visibleItemsTimer;

        /// <summary>
        /// The page reports itself valid straight away. The help view model gets the manager's help
        /// system manager and lives as long as this view model.
        /// </summary>
        public ApplicationIdeVM(IWizardManager wizardManager, ITask parent, int id)
                : base(wizardManager, parent, id)
        {
            SetPageValidityState(true);
            fBHelpViewModel = new FBHelpViewModel(wizardManager.GetHelpSystemManager());
        }

        public CollectionViewSource ApplicationMenus
        {
            get
            {
                // The source is replaced when none is set yet or when Equals reports that the
                // manager now returns a different collection. Otherwise the existing view keeps
                // its current state.
                if (applicationMenuCvs.Source == null || !applicationMenuCvs.Source.Equals(wizardManager.ApplicationMenus))
                {
                    applicationMenuCvs.Source = wizardManager.ApplicationMenus;
                }

                return applicationMenuCvs;
            }
        }

        public int BuildErrors
        {
            // Read from the manager on each get. Handlers raise BuildErrors after a build
            // completes or a login fails, so bindings refresh at those points.
            get { return wizardManager.BuildErrors; }
        }

        public WinFormsControlWrapper CfcEditorViewControlWrapper
        {
            get
            {
                return wizardManager.CfcEditorViewControlWrapper;
            }
        }

        public string CompilerVersion
        {
            // Converted to text on each read. The manager's CompilerVersion must be non-null here;
            // CompilerVersionAvailable is exposed alongside it.
            get { return wizardManager.CompilerVersion.ToString(); }
        }

        public bool CompilerVersionAvailable
        {
            get { return wizardManager.CompilerVersionAvailable; }
        }

        public string CurrentProject
        {
            get
            {
                // Yields the empty string when there is no project manager or no current project,
                // so a binding never receives null from this property.
                if (wizardManager.ProjectManager != null && wizardManager.ProjectManager.CurrentElreViaProject != null)
                {
                    return wizardManager.ProjectManager.CurrentElreViaProject.Id;
                }

                return string.Empty;
            }
        }

        public bool DetectInProgress
        {
            // Negation of the manager's IsOkToStartDetection. The start and complete detection
            // handlers raise this property, so the view updates at both ends of a scan.
            get { return !wizardManager.IsOkToStartDetection; }
        }

        public int DetectionProgress
        {
            get { return wizardManager.DetectionProgress; }
        }

        public string DeviceType
        {
            get { return wizardManager.DeviceType; }
        }

        public bool DeviceMismatch
        {
            get { return wizardManager.DeviceMismatch; }
        }

        public bool DeviceVersionMismatch
        {
            get { return wizardManager.DeviceVersionMismatch; }
        }

        public string DeviceVersion
        {
            get { return wizardManager.DeviceVersion.ToString(); }
        }

        public CollectionViewSource DiagramItems
        {
            get
            {
                // The filter is assigned again after every source change, because giving the
                // CollectionViewSource a new source gives it a new View. A filter set on the old
                // view would be lost.
                if (diagramItemsCvs.Source == null || !diagramItemsCvs.Source.Equals(wizardManager.DiagramItems))
                {
                    diagramItemsCvs.Source = wizardManager.DiagramItems;
                    diagramItemsCvs.View.Filter = FilterByMacroId;
                }

                return diagramItemsCvs;
            }
        }

        public DriveHardwareSummaryViewModel DriveHardwareSummaryViewModel
        {
            get { return driveHardwareSummaryViewModel; }
        }

        public FBHelpViewModel FBHelpViewModel
        {
            get
            {
                // Each read loads the graphic for the manager's current DocumentationKey before
                // returning the same instance. Raising FBHelpViewModel when the CFC selection
                // changes makes the binding read again and so shows the graphic for the new item.
                fBHelpViewModel.GetFBGraphic(wizardManager.DocumentationKey); ;
                return fBHelpViewModel;
            }
        }

        public string FbPinCounts
        {
            get { return wizardManager.FbPinCounts; }
        }

        public ICollectionView FoundDrives
        {
            get
            {
                if (foundDrives == null)
                {
                    // GetDefaultView returns the view shared by every binding to this collection's
                    // default view, so the gateway grouping and current item set here apply to
                    // those bindings too.
                    foundDrives = CollectionViewSource.GetDefaultView(wizardManager.Drives);
                    PropertyGroupDescription desc = new PropertyGroupDescription("Gateway.Name");
                    foundDrives.GroupDescriptions.Add(desc);

                    // Current item of the new view is aligned with the drive the manager already
                    // has selected. With no selection the view keeps its default current item.
                    if (wizardManager.SelectedDrive != null)
                    {
                        foundDrives.MoveCurrentTo(wizardManager.SelectedDrive);
                    }
                }

                return foundDrives;
            }
        }

        public bool HasApplicationErrors
        {
            // True when any of three conditions holds: a build error, a device mismatch or a
            // device version mismatch. For example, a clean build on a mismatched device still
            // reports true.
            get { return (wizardManager.HasBuildErrors || wizardManager.DeviceMismatch || wizardManager.DeviceVersionMismatch); }
        }

        public bool HasHardwareConfigErrors
        {
            // Read from the drive hardware manager. The handler for its
            // OnHasDrivehardwareErrorsChanged event raises this property.
            get { return wizardManager.DriveHardwareManager.HasHardwareConfigErrors; }
        }

        public ICollectionView Industries
        {
            get
            {
                if (industries == null)
                {
                    // Built once from the manager's industry list and cached. Later reads reuse
                    // the same view even if the manager's list object changes.
                    industries = CollectionViewSource.GetDefaultView(wizardManager.Industries);
                }

                return industries;
            }
        }

        public List<IFileInfoWrapper> MatchingProjectNames
        {
            get { return wizardManager.MatchingProjectNames; }
        }

        public bool MessagePanelExpanded
        {
            get { return messagePanelExpanded; }
            set
            {
                // Raises a notification on every set, even when the value is the same. Build,
                // login and library-load handlers set it to the manager's HasBuildErrors so that
                // errors open the panel.
                messagePanelExpanded = value;
                OnPropertyChanged("MessagePanelExpanded");
            }
        }

        public WinFormsControlWrapper MessageViewControlWrapper
        {
            get
            {
                return wizardManager.MessageViewControlWrapper;
            }
        }

        public ParameterMenuVM ParameterMenuVM
        {
            get
            {
                // Built and initialised only while tab 3 is selected and none exists yet. On any
                // other tab the SelectedTabIndex setter disposes it and sets it to null, so the
                // getter then returns null.
                if (selectedTabIndex == 3 && parameterMenuVM == null)
                {
                    parameterMenuVM = new ParameterMenuVM(wizardManager, SystemInstances.LanguageModelMgr, false);
                    parameterMenuVM.Initialise();
                }

                return parameterMenuVM;
            }
        }

        public ParameterBrowserVM ParameterBrowserVM
        {
            get
            {
                // Follows the same rule as ParameterMenuVM: created and initialised only on tab 3,
                // and disposed when the tab changes away.
                if (selectedTabIndex == 3 && parameterBrowserVM == null)
                {
                    parameterBrowserVM = new ParameterBrowserVM(wizardManager);
                    parameterBrowserVM.Initialise();
                }

                return parameterBrowserVM;
            }
        }

        public ObservableCollection<IFileInfoWrapper> RecentProjects
        {
            get { return wizardManager.RecentProjects; }
        }

        public DriveScopeVM DriveScopeVM
        {
            get
            {
                // Created only when a drive is selected and Connected is true; otherwise the
                // existing value, possibly null, is returned. It is disposed again when
                // SelectedDrive is set, when the project is closing and when the page is left.
                if (driveScopeVM == null && SelectedDrive != null && Connected)
                {
                    driveScopeVM = new DriveScopeVM(wizardManager);
                }
                return driveScopeVM;
            }
        }

        

        public IDiagramItem SelectedDiagramItem
        {
            get { return selectedDiagramItem; }
            set
            {
                // Treated as a one-shot action rather than a lasting selection. A non-null item
                // opens the list editor if it is a parameter list item, then is deselected and the
                // field is reset to null, so the same item can be chosen again.
                if (selectedDiagramItem != value)
                {
                    if (value != null)
                    {
                        selectedDiagramItem = value;
                        if (selectedDiagramItem is IParameterListDiagramItem)
                        {
                            ParameterListDiagramItemEditorCW pue = new ParameterListDiagramItemEditorCW(
                                selectedDiagramItem.Name);
                            pue.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            pue.DataContext = this;
                            // ShowDialog blocks until the editor closes. The editor binds to this
                            // view model as its DataContext and is given the item's name.
                            pue.ShowDialog();
                        }

                        // Runs for every non-null item, including ones that open no editor, so the
                        // getter returns null once the setter finishes.
                        selectedDiagramItem.IsSelected = false;
                        selectedDiagramItem = null;
                    }

                    // Raised even when the item has just been cleared, so the view sees the
                    // selection return to null.
                    OnPropertyChanged("SelectedDiagramItem");
                }
            }
        }

        public IInverterDrive10 SelectedDrive
        {
            get { return wizardManager.SelectedDrive; }
            set {
                // Any existing drive scope view model is disposed on every set, even when the same
                // drive is assigned again. Raising DriveScopeVM then lets the getter build a new
                // one for the drive if Connected.
                wizardManager.SelectedDrive = value;
                if (driveScopeVM != null)
                {
                    driveScopeVM.Dispose();
                    driveScopeVM = null;
                }
                OnPropertyChanged("DriveScopeVM");
                OnPropertyChanged("SelectedDrive"); 
            }
        }

        public bool SelectedDriveIsValid
        {
            // True whenever the manager reports a selected drive. The drive-selected handler
            // raises it together with SelectedDrive.
            get { return (SelectedDrive != null); }
        }

        public IProjectTypeWrapper SelectedIndustry
        {
            get { return wizardManager.SelectedIndustry; }
            set
            {
                // Written through to the manager before notifying. The manager's
                // OnSelectedIndustryChanged handler raises the same name again along with
                // SelectedMacroParameter.
                wizardManager.SelectedIndustry = value;
                OnPropertyChanged("SelectedIndustry");
            }
        }

        public IDataElementNode SelectedMacroParameter
        {
            get { return wizardManager.SelectedMacroParameter; }
        }

        public IMenuItem SelectedSoftMenu
        {
            get { return selectedSoftMenu; }
            set
            {
                selectedSoftMenu = value;
                OnPropertyChanged("SelectedSoftMenu");
            }
        }

        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                // Setting 3 again while already on tab 3 raises the notifications but creates
                // nothing new, because the getters only build a view model when the field is null.
                selectedTabIndex = value;

                // switched to parameter tab and currently switched on
                if (selectedTabIndex == 3)
                {
                    OnPropertyChanged("ParameterMenuVM");
                    OnPropertyChanged("ParameterBrowserVM");
                    
                }
                else
                {
                    // Any value other than 3 disposes both parameter view models, so work done in
                    // them is released as soon as the user leaves that tab.
                    if (parameterBrowserVM != null)
                    {
                        parameterBrowserVM.Dispose();
                        parameterBrowserVM = null;
                    }

                    if (parameterMenuVM != null)
                    {
                        parameterMenuVM.Dispose();
                        parameterMenuVM = null;
                    }
                }

                OnPropertyChanged("SelectedTabIndex");
            }
        }

        public List<IDataElementNode6> SelectedToolBoxItemParameters
        {
            get { return wizardManager.SelectedToolBoxItemParameters; }
        }

        public string SelectedToolBoxName
        {
            get { return wizardManager.SelectedToolBoxName; }
        }

        public ViewType SelectedViewType
        {
            get { return wizardManager.SelectedViewType; }
            set
            {
                wizardManager.SelectedViewType = value;
                OnPropertyChanged("SelectedViewType");
            }
        }

        public bool ShowApplicationDropDown
        {
            get
            {
                // Needs a selected macro parameter with enumeration values and more than one of
                // them. For example, two values give true, while one value or a null array gives
                // false.
                if (SelectedMacroParameter != null && SelectedMacroParameter.EnumerationValues != null)
                {
                    return (SelectedMacroParameter.EnumerationValues.Length > 1);
                }

                return false;
            }
        }

        public bool ShowApplicationManualLink
        {
            get { return wizardManager.ProjectManager.HasApplicationManual; }
        }

        public bool ShowIndustryDropDown
        {
            get
            {
                // Always false, whatever SelectedIndustry holds.
                return false;
            }
        }

        public WinFormsControlWrapper ToolBoxViewControlWrapper
        {
            get
            {
                return wizardManager.ToolBoxViewControlWrapper;
            }
        }

        public List<ViewType> ViewTypes
        {
            get { return wizardManager.ViewTypes; }
        }

        /// <summary>
        /// Counts visible direct children of each top-level data element only. The top-level
        /// elements and any deeper levels are not counted. For example, elements with children
        /// [visible, hidden] and [visible] give 2. The timer re-announces this value every second.
        /// </summary>
        public int ChildVisibleCount
        {
            get
            {
                int visibleCount = 0;
                if (wizardManager.ParameterSetProvider != null && wizardManager.ParameterSetProvider.GetDataElements() != null)
                {
                    foreach (IDataElementNode ie in wizardManager.ParameterSetProvider.GetDataElements())
                    {
                        if (ie.Children != null)
                        {
                            foreach (IDataElementNode child in ie.Children)
                            {
                                if (child.VisibleOnScreen)
                                {
                                    visibleCount++;
                                }
                            }
                        }
                    }
                }

                return visibleCount;
            }
        }

        public int VisibleCount
        {
            get
            {
                // Counts only top-level data elements with VisibleOnScreen set. It is zero when
                // there is no parameter set provider or it returns no elements.
                int visibleCount = 0;
                if (wizardManager.ParameterSetProvider != null && wizardManager.ParameterSetProvider.GetDataElements() != null)
                {
                    foreach (IDataElementNode ie in wizardManager.ParameterSetProvider.GetDataElements())
                    {
                        if (ie.VisibleOnScreen)
                        {
                            visibleCount++;
                        }
                    }
                }

                return visibleCount;
            }
        }
        #region event handlers

        private void WizardManager_OnSelectedCfcItemChanged(object sender, EventArgs e)
        {
            
            // Refreshes every binding tied to the CFC item chosen in the toolbox, including the
            // help graphic through FBHelpViewModel.
            OnPropertyChanged("SelectedToolBoxName");
            OnPropertyChanged("FbPinCounts");
            OnPropertyChanged("SelectedToolBoxItemParameters");
            OnPropertyChanged("FBHelpViewModel");
        }

        private void WizardManager_OnSelectedMacroChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedMacroParameter");           
        }

        private void wizardManager_OnReloadCfcEditor(object sender, EventArgs e)
        {
            // The three wrapped WinForms controls are re-read from the manager, so the host
            // controls pick up reloaded editor instances.
            OnPropertyChanged("CfcEditorViewControlWrapper");
            OnPropertyChanged("ToolBoxViewControlWrapper");
            OnPropertyChanged("MessageViewControlWrapper");
        }

        void wizardManager_OnAfterLibrariesLoaded(object sender, EventArgs e)
        {
            // Reading FoundDrives builds the grouped view if it was cleared, and Refresh
            // re-applies the grouping to the reloaded drive list before the notifications go out.
            FoundDrives.Refresh();
            OnPropertyChanged("ParameterMenuVM");
            OnPropertyChanged("ParameterBrowserVM");
            OnPropertyChanged("FoundDrives");
            OnPropertyChanged("SelectedDrive");
            OnPropertyChanged("ShowApplicationDropDown");
            OnPropertyChanged("ShowIndustryDropDown");
            OnPropertyChanged("SelectedIndustry");
            OnPropertyChanged("DiagramItems");
            OnPropertyChanged("ApplicationMenus");
            OnPropertyChanged("ShowApplicationManualLink");
            OnPropertyChanged("CfcEditorViewControlWrapper");
            OnPropertyChanged("MessageViewControlWrapper");
            OnPropertyChanged("HasHardwareConfigErrors");
            OnPropertyChanged("HasApplicationErrors");
            OnPropertyChanged("CompilerVersion");
            OnPropertyChanged("CompilerVersionAvailable");
            OnPropertyChanged("DeviceVersion");
            OnPropertyChanged("DeviceType");
            OnPropertyChanged("SelectedViewType");
            // The hardware summary is only created here if none exists, because EnteringPage
            // normally creates it and the project-closing handlers dispose it.
            if (driveHardwareSummaryViewModel == null)
            {
                driveHardwareSummaryViewModel = new DriveHardwareSummaryViewModel(wizardManager);
                OnPropertyChanged("DriveHardwareSummaryViewModel");
            }

            MessagePanelExpanded = wizardManager.HasBuildErrors;
            // Selects the third entry of ViewTypes through the setter, so the manager is updated
            // and a change notification is raised. ViewTypes must hold at least three entries.
            SelectedViewType = ViewTypes[2];
        }

        void DriveHardwareManager_OnHasDrivehardwareErrorsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("HasHardwareConfigErrors");
        }

        private void wizardManager_OnProjectClosing(object sender, EventArgs e)
        {
            // Disposes all four child view models as the project starts closing. The property
            // getters and the library-load handler rebuild them later as needed.
            if (parameterMenuVM != null)
            {
                parameterMenuVM.Dispose();
                parameterMenuVM = null;
            }

            if (parameterBrowserVM != null)
            {
                parameterBrowserVM.Dispose();
                parameterBrowserVM = null;
            }

            if (driveScopeVM != null)
            {
                driveScopeVM.Dispose();
                driveScopeVM = null;
            }

            if (driveHardwareSummaryViewModel != null)
            {
                driveHardwareSummaryViewModel.Dispose();
                driveHardwareSummaryViewModel = null;
            }
        }

        private void WizardManager_OnGatewayChanged(object sender, EventArgs e)
        {
        }

        void wizardManager_OnProjectClosed(object sender, EventArgs e)
        {
            // Usually already null, because the closing handler disposed it. Clearing the found
            // drives makes the next FoundDrives read regroup the new drive list.
            if (driveHardwareSummaryViewModel != null)
            {
                driveHardwareSummaryViewModel.Dispose();
                driveHardwareSummaryViewModel = null;
            }

            ClearFoundDrives();
        }

        private void wizardManager_OnSelectedIndustryChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedIndustry");
            OnPropertyChanged("SelectedMacroParameter");
        }

        void wizardManager_OnDriveSelected(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedDrive");
            OnPropertyChanged("SelectedDriveIsValid");
            OnPropertyChanged("MatchingProjectNames");
            OnPropertyChanged("DeviceMismatch");
            OnPropertyChanged("DeviceVersionMismatch");
            OnPropertyChanged("HasHardwareConfigErrors");
            OnPropertyChanged("HasApplicationErrors");
        }

        void wizardManager_OnLoginFailed(object sender, EventArgs e)
        {
            // With no drive selected the user is sent to tab 0, and the message only appears when
            // they are already on that tab. With a drive selected the view returns to tab 1.
            // Either change away from tab 3 disposes the parameter view models.
            if (SelectedDrive == null)
            {
                if (SelectedTabIndex == 0)
                {
                    MessageBox.Show("You must select a drive in order to login");
                }

                SelectedTabIndex = 0;
            }
            else
            {
                SelectedTabIndex = 1;
            }

            // The third view type's red border mirrors HasApplicationErrors, so build or device
            // mismatch errors mark that view.
            ViewTypes[2].ShowRedBorder = HasApplicationErrors;

            OnPropertyChanged("BuildErrors");
            OnPropertyChanged("CompilerVersion");
            OnPropertyChanged("CompilerVersionAvailable");
            OnPropertyChanged("HasApplicationErrors");
            MessagePanelExpanded = wizardManager.HasBuildErrors;
        }

        private void WizardManager_OnBeforeLogin(object sender, EventArgs e)
        {
            // Opens or closes the message panel just before login, based on the build errors at
            // that moment.
            MessagePanelExpanded = wizardManager.HasBuildErrors;
        }

        void wizardManager_OnLogin(object sender, EventArgs e)
        {
            // Moves the tab away and back so the setter runs twice. From tab 3 the detour through
            // 0 disposes the parameter view models and the return to 3 lets their getters build
            // new ones against the logged-in drive. From any other tab the detour through 3 only
            // raises their notifications, and the return disposes anything that was built.
            int idx = SelectedTabIndex;
            if (idx == 3)
            {
                SelectedTabIndex = 0;
            }
            else
            {
                SelectedTabIndex = 3;
            }

            SelectedTabIndex = idx;

            // After login Connected may now be true, so re-reading DriveScopeVM lets its getter
            // create the scope view model for the selected drive.
            OnPropertyChanged("DriveScopeVM");
            OnPropertyChanged("Connected");
        }        

        void wizardManager_OnBuildComplete(object sender, EventArgs e)
        {
            // Same refresh as the tail of the login-failed handler: the red border, build error
            // count, compiler details and panel state are updated from the finished build.
            ViewTypes[2].ShowRedBorder = HasApplicationErrors;
            OnPropertyChanged("BuildErrors");
            OnPropertyChanged("CompilerVersion");
            OnPropertyChanged("CompilerVersionAvailable");
            OnPropertyChanged("HasApplicationErrors");
            MessagePanelExpanded = wizardManager.HasBuildErrors;
        }

        void wizardManager_OnDetectionProgressChanged(object sender, EventArgs e)
        {
            
        }

        void wizardManager_OnScanDetectionTimerChanged(object sender, EventArgs e)
        {
            // Scan progress is only re-announced when the scan timer changes. The
            // detection-progress event's handler does nothing.
            OnPropertyChanged("DetectionProgress");
        }

        void wizardManager_OnDetectionComplete(object sender, EventArgs e)
        {
            OnPropertyChanged("DetectInProgress");
        }

        void wizardManager_OnStartDetection(object sender, EventArgs e)
        {
            OnPropertyChanged("DetectInProgress");
        }
        #endregion

        #region Commands 

        public ICommand RebuildCommand
        {
            get
            {
                if (rebuildCommand == null)
                {
                    // Always runs a full rebuild. It can only execute while not Connected.
                    rebuildCommand = new RelayCommand(() => Build(true), () => CanRebuild);
                }

                return rebuildCommand;
            }
        }

        public void Build(bool rebuild = false)
        {
            // Any exception from the manager's build is caught and dropped, so a failed build
            // never reaches the command or the view. The default argument requests a plain build.
            try
            {
                wizardManager.BuildApplication(rebuild);
            }
            catch
            {
                /* do nothing */
            }
        }

        private bool CanRebuild
        {
            get { return !Connected; }
        }

        public ICommand AddDriveByIpAddressCommand
        {
            get
            {
                if (addDriveByIpAddressCommand == null)
                {
                    // Allowed only when the manager says detection may start, which is exactly
                    // when DetectInProgress is false.
                    addDriveByIpAddressCommand = new RelayCommand(() => AddDriveByIpAddress(), () => CanAddDriveByIpAddress);
                }

                return addDriveByIpAddressCommand;
            }
        }

        public void AddDriveByIpAddress()
        {
            wizardManager.AddDriveByIpAddress();
        }

        private bool CanAddDriveByIpAddress
        {
            get { return wizardManager.IsOkToStartDetection; }
        }

        public ICommand StartDetectionCommand
        {
            get
            {
                if (startDetectionCommand == null)
                {
                    startDetectionCommand = new RelayCommand(() => StartDetection(), () => CanStartDetection);
                }

                return startDetectionCommand;
            }
        }

        public void StartDetection()
        {
            wizardManager.StartDriveDetection(true);
        }

        private bool CanStartDetection
        {
            // Requires both NotConnected and the manager's permission to start detection, so a
            // scan cannot begin while connected or while another scan is running.
            get { return NotConnected && wizardManager.IsOkToStartDetection; }
        }

        public ICommand FlashSelectedDriveGKPCommand
        {
            get
            {
                if (flashSelectedDriveGKPCommand == null)
                {
                    flashSelectedDriveGKPCommand = new RelayCommand(() => FlashSelectedDriveGKP(), () => CanFlashSelectedDriveGKP);
                }

                return flashSelectedDriveGKPCommand;
            }
        }

        public void FlashSelectedDriveGKP()
        {
            wizardManager.FlashSelectedDriveGKP();
        }

        private bool CanFlashSelectedDriveGKP
        {
            // Only requires a selected drive; connection state is not checked here.
            get { return wizardManager.SelectedDrive != null; }
        }

        public ICommand ManageGatewaysCommand
        {
            get
            {
                if (manageGatewaysCommand == null)
                {
                    manageGatewaysCommand = new RelayCommand(() => DoManageGateways(), () => CanManageGateways);
                }

                return manageGatewaysCommand;
            }
        }

        public void DoManageGateways()
        {
            // Exceptions from the gateway manager are caught and dropped. The command is enabled
            // under the same condition as adding a drive by IP address.
            try
            {
                wizardManager.ManageGateways();
            }
            catch (Exception)
            {
            }
        }

        private bool CanManageGateways
        {
            get { return wizardManager.IsOkToStartDetection; }
        }

        public ICommand OpenApplicationManualCommand
        {
            get
            {
                if (openApplicationManualCommand == null)
                {
                    openApplicationManualCommand = new RelayCommand(() => OpenApplicationManual(), () => CanOpenApplicationManual);
                }

                return openApplicationManualCommand;
            }
        }

        public void OpenApplicationManual()
        {
            wizardManager.ProjectManager.OpenApplicationManual();
        }

        public bool CanOpenApplicationManual
        {
            // Matches ShowApplicationManualLink, so the link and its command are available under
            // the same condition.
            get { return wizardManager.ProjectManager.HasApplicationManual; }
        }

        public ICommand OpenRecentProjectCommand
        {
            get
            {
                if (openRecentProjectCommand == null)
                {
                    // The command parameter is the project path. No can-execute predicate is
                    // supplied here, and the path is passed by reference as the lambda's own copy,
                    // so the caller's value is not changed.
                    openRecentProjectCommand = new RelayCommand<string>((projectPath) => OpenRecentProject(ref projectPath));
                }

                return openRecentProjectCommand;
            }
        }

        public void OpenRecentProject(ref string projectPath)
        {
            wizardManager.LoadNewElreViaProject(projectPath, true);
        }


        public ICommand OpenCompilerOptionsCommand
        {
            get
            {
                if (openCompilerOptionsCommand == null)
                {
                    openCompilerOptionsCommand = new RelayCommand(() => OpenCompilerOptions(), () => CanOpenCompilerOptions);
                }

                return openCompilerOptionsCommand;
            }
        }

        public bool CanOpenCompilerOptions
        {
            // Blocked while a lengthy task runs or while connected. The same rule guards the
            // device repository command.
            get { return !LengthyTaskInProgress && !Connected; }
        }

        public void OpenCompilerOptions()
        {
            try
            {
                // Exceptions raised while the project options open are caught and dropped.
                wizardManager.OpenProjectOptions();
            }
            catch
            {
                /* do nothing */
            }
        }

        public ICommand DeviceRepositoryCommand
        {
            get
            {
                if (deviceRepositoryCommand == null)
                {
                    deviceRepositoryCommand = new RelayCommand(() => DeviceRepository(), () => CanDeviceRepository);
                }

                return deviceRepositoryCommand;
            }
        }

        public bool CanDeviceRepository
        {
            get { return !LengthyTaskInProgress && !Connected; }
        }

        public void DeviceRepository()
        {
            try
            {
                // Exceptions from opening the project device manager are caught and dropped, as
                // for the compiler options command.
                wizardManager.OpenProjectDeviceManager();
            }
            catch
            {
                /* do nothing */
            }
        }

        #endregion

        public override void EnteringPage()
        {
            // Order matters here. The summary and view type are set first, the found drives are
            // cleared so the next read regroups them, and events are attached before the drive and
            // tab are reset. Clearing the drive disposes any scope view model, and tab 1 disposes
            // the parameter view models.
            driveHardwareSummaryViewModel = new DriveHardwareSummaryViewModel(wizardManager);   
            SelectedViewType = ViewTypes[2];                                                           
            ClearFoundDrives();
            AttachEvents();
            
            SelectedDrive = null;
            SelectedTabIndex = 1;

            base.EnteringPage();
        }

        private void ClearFoundDrives()
        {
            if (foundDrives != null)
            {
                foundDrives.SortDescriptions.Clear();
                foundDrives.GroupDescriptions.Clear();

                foundDrives = null;
            }
        }

        public override bool OkToLeavePage()
        {
            // Leaving is always allowed; LeavingPage does the cleanup.
            return true;
        }

        public override void LeavingPage()
        {
            // Events are detached before Logout, so anything the manager raises during logout does
            // not reach these handlers. Then every child view model is disposed and nulled.
            DetachEvents();
            wizardManager.Logout();
            if (driveHardwareSummaryViewModel != null)
            {
                driveHardwareSummaryViewModel.Dispose();
                driveHardwareSummaryViewModel = null;
            }

            if (parameterMenuVM != null)
            {
                parameterMenuVM.Dispose();
                parameterMenuVM = null;
            }

            if (parameterBrowserVM != null)
            {
                parameterBrowserVM.Dispose();
                parameterBrowserVM = null;
            }

            if (driveScopeVM != null)
            {
                driveScopeVM.Dispose();
                driveScopeVM = null;
            }

            base.LeavingPage();
        }

        private void AttachEvents()
        {
            if (wizardManager != null)
            {
                // Detaching first means repeated calls never leave a handler subscribed twice.
                // Removing a handler that was never added has no effect for ordinary events.
                DetachEvents();
                wizardManager.OnReloadCfcEditor += wizardManager_OnReloadCfcEditor;
                wizardManager.OnBuildComplete += wizardManager_OnBuildComplete;
                wizardManager.OnSelectedMacroChanged += WizardManager_OnSelectedMacroChanged;
                wizardManager.OnBeforeLogin += WizardManager_OnBeforeLogin;
                wizardManager.OnLogin += wizardManager_OnLogin;
                wizardManager.OnLoginFailed += wizardManager_OnLoginFailed;

                wizardManager.OnDriveSelected += wizardManager_OnDriveSelected;
                wizardManager.OnSelectedIndustryChanged += wizardManager_OnSelectedIndustryChanged;
                wizardManager.OnStartDetection += wizardManager_OnStartDetection;
                wizardManager.OnDetectionProgressChanged += wizardManager_OnDetectionProgressChanged;
                wizardManager.OnDetectionComplete += wizardManager_OnDetectionComplete;
                wizardManager.OnScanDetectionTimerChanged += wizardManager_OnScanDetectionTimerChanged;
                wizardManager.OnSelectedCfcItemChanged += WizardManager_OnSelectedCfcItemChanged;

                wizardManager.OnProjectClosed += wizardManager_OnProjectClosed;
                wizardManager.OnProjectClosing += wizardManager_OnProjectClosing;
                wizardManager.OnAfterLibrariesLoaded += wizardManager_OnAfterLibrariesLoaded;
                wizardManager.OnGatewayChanged += WizardManager_OnGatewayChanged;
                wizardManager.DriveHardwareManager.OnHasDrivehardwareErrorsChanged += DriveHardwareManager_OnHasDrivehardwareErrorsChanged;
            

                // The timer is created once with a one-second interval. The Tick handler is added
                // after DetachEvents has removed any earlier one, so it is subscribed only once.
                if (visibleItemsTimer == null)
                {
                    visibleItemsTimer = new DispatcherTimer();
                    visibleItemsTimer.Interval = new TimeSpan(0, 0, 1);
                }

                visibleItemsTimer.Tick += visibleItemsTimer_Tick;
                visibleItemsTimer.Start();
            }
        }

        

        void visibleItemsTimer_Tick(object sender, EventArgs e)
        {
            // Raises both counts every second, because the parameter elements' visibility has no
            // change event here to react to.
            OnPropertyChanged("VisibleCount");
            OnPropertyChanged("ChildVisibleCount");
        }

        private void DetachEvents()
        {
            wizardManager.OnReloadCfcEditor -= wizardManager_OnReloadCfcEditor;
            wizardManager.OnBuildComplete -= wizardManager_OnBuildComplete;
            wizardManager.OnSelectedMacroChanged -= WizardManager_OnSelectedMacroChanged;
            wizardManager.OnBeforeLogin -= WizardManager_OnBeforeLogin;
            wizardManager.OnLogin -= wizardManager_OnLogin;
            wizardManager.OnLoginFailed -= wizardManager_OnLoginFailed;

            wizardManager.OnDriveSelected -= wizardManager_OnDriveSelected;
            wizardManager.OnSelectedIndustryChanged -= wizardManager_OnSelectedIndustryChanged;
            wizardManager.OnStartDetection -= wizardManager_OnStartDetection;
            wizardManager.OnDetectionProgressChanged -= wizardManager_OnDetectionProgressChanged;
            wizardManager.OnDetectionComplete -= wizardManager_OnDetectionComplete;
            wizardManager.OnScanDetectionTimerChanged -= wizardManager_OnScanDetectionTimerChanged;
            wizardManager.OnSelectedCfcItemChanged -= WizardManager_OnSelectedCfcItemChanged;

            wizardManager.OnProjectClosed -= wizardManager_OnProjectClosed;
            wizardManager.OnProjectClosing -= wizardManager_OnProjectClosing;
            wizardManager.OnAfterLibrariesLoaded -= wizardManager_OnAfterLibrariesLoaded;
            wizardManager.OnGatewayChanged -= WizardManager_OnGatewayChanged;
            wizardManager.DriveHardwareManager.OnHasDrivehardwareErrorsChanged -= DriveHardwareManager_OnHasDrivehardwareErrorsChanged;

            if (visibleItemsTimer != null)
            {
                // The timer is stopped and its handler removed, but the instance is kept so
                // AttachEvents can restart it.
                visibleItemsTimer.Stop();
                visibleItemsTimer.Tick -= visibleItemsTimer_Tick;
            }
        }

        private void SetDoubleClickEditor(string functionBlockInstance)
        {
            // Looks up the editor view factory registered under the fixed GUID in the engine's
            // view factory manager and casts it to the double-click factory. The given function
            // block instance name is stored on it.
            DoubleClickSelectedCfcEditorViewFactory dblClckEditorFactory =
                SystemInstances.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(new Guid("{8048FFC2-69D2-4B62-9077-D216C1504EB5}")) as
                DoubleClickSelectedCfcEditorViewFactory;

            dblClckEditorFactory.SelectedCfcInstanceName = functionBlockInstance;
        }

        private bool FilterByMacroId(Object item)
        {
            // The initial -1 is overwritten by TryParse whenever it is consulted. For a macro
            // value that yields "2", an item with a macro id is kept only if IsValid(2) returns
            // true.
            int enumInt = -1;
            if (SelectedMacroParameter != null)
            {
                // GetEnumIndex can return null, and then every item passes the filter. Any item
                // without a macro id is always shown. With no macro parameter selected, every item
                // passes the filter.
                IHasMacroId idm = item as IHasMacroId;
                // GetEnumIndex runs once for each item the view filters, so the selected macro
                // value is looked up again for every item.
                if (idm != null && Int32.TryParse(GetEnumIndex(SelectedMacroParameter), out enumInt))
                {
                    return idm.IsValid(enumInt);
                }
            }

            return true;
        }

        public string GetEnumIndex(IDataElementNode dataElementnode)
        {
            // Only used as the out target of the parse check. The method returns the original
            // text, not this number.
            uint index = 0;
            string strVisibleName = null;

            // A null Value returns null right away, and FilterByMacroId then lets every item
            // through.
            object enumValue = dataElementnode.Value;

            try
            {
                IEnumerationDataElement enumDataElement = dataElementnode.DataElement as IEnumerationDataElement;

                //!test to see if value has been alocated to the data elment
                if (enumValue != null)
                {
                    //!test to see if the value can be converted into a uint
                    if (!uint.TryParse(enumValue.ToString(), out index))
                    {
                        //!test to see if the valu is a IEnumerationValue if not then look for the enumeration then
                        IEnumerationValue enumEevntValue = enumValue as IEnumerationValue;
                        if (enumEevntValue == null)
                        {
                            // The value is matched by visible name. No match gives null, which is
                            // still passed on below, and more than one match makes SingleOrDefault
                            // throw, which the outer catch turns into a null result.
                            enumEevntValue = enumDataElement.EnumerationValues.Where(en => en.VisibleName == enumValue.ToString()).SingleOrDefault();
                        }

                        try
                        {
                            // Failures here are dropped and leave the result null. This includes a
                            // data element that is not an enumeration element, which leaves
                            // enumDataElement null.
                            strVisibleName = enumDataElement.GetValueForEnumeration(enumEevntValue);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        strVisibleName = enumValue.ToString();
                    }
                }
            }
            catch
            {
            }

            // Yields the numeric text, the value the data element gives for the matched
            // enumeration, or null on any failure. Callers must handle null.
            return strVisibleName;
        }
    }
}
