// The drive tool's wizard manager: its tasks and pages from the wizard configuration, the way
// from page to page through the page state machine, the project through the project manager and
// the drive through the drive maker's common library (IAC30Common14), whose services it takes
// when that library is installed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Xml.Linq;
using EvreZo.Common;
using EvreZo.Common.HelpSystem;
using EvreZo.Common.ParameterTreeBrowser;
using EvreZo.Common.ProjectArchiveSvc;
using EvreZo.Common.ProjectTemplates;
using EvreZo.Common.SoftParameters;
using EvreZo.Inverter.BrilaVia.Factory;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.Model.State_Machine;
using EvreZo.Inverter.BrilaVia.View;
using EvreZo.Inverter.BrilaVia.ViewModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Seldelio.Common;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    /// <summary>
    /// Shared state of the wizard's pages. Pages follow it through the events below. The drive
    /// network, parameter provider, firmware manager and project manager are only created from the
    /// common library, so most drive and project members fall back to null, false, an empty result
    /// or no action when that library was not passed in.
    /// </summary>
    public class WizardManager : IWizardManager, IDisposable
    {
        #region Events
        public event EventHandler OnAfterLibrariesLoaded;
        public event EventHandler OnApplicationStateChanged;
        public event EventHandler OnApplicationStatusChanged;
        public event EventHandler OnHardwareConfigErrorsChanged;
        public event EventHandler OnBeforeLogin;
        public event EventHandler OnBuildStart;
        public event EventHandler OnBuildComplete;
        public event EventHandler<ChartNodeWrapperArgs> OnChannelAddParameter;
        public event EventHandler OnChannelRemoveParameter;
        /// <summary>
        /// Raised by the CurrentPage setter, after the old page's leaving hook and the new page's
        /// entering hook have run, and only when the page really changes.
        /// </summary>
        public event EventHandler OnCurrentPageChanged;
        public event EventHandler OnDefaultFolderChanged;
        public event EventHandler OnDetectionComplete;
        public event EventHandler OnDetectionProgressChanged;
        public event EventHandler OnDetectionScanStatusChanged;
        /// <summary>
        /// Raised by the SelectedDrive setter and relayed from the drive network's own
        /// DriveSelected event. The DriveHardwareManager built in the constructor re-runs its check
        /// on it.
        /// </summary>
        public event EventHandler OnDriveSelected;
        public event EventHandler OnLogin;
        public event EventHandler OnLoginFailed;
        public event EventHandler<OnlineCancelEventArgs> OnBeforeApplicationlogout;
        public event EventHandler<OnlineEventArgs> OnAfterApplicationLogin;
        public event EventHandler OnLogout;
        public event EventHandler OnMappingParametersChanged;
        /// <summary>
        /// Raised by ExtractParametersFromDrive once the values have been read. The
        /// DriveHardwareManager re-checks the drive's hardware on it, because the uploaded values
        /// can change what the project requires.
        /// </summary>
        public event EventHandler OnParameterUploadComplete;
        public event EventHandler OnParameterUploadStart;
        public event EventHandler OnProjectArchiveDownloadComplete;
        public event EventHandler OnProjectArchiveDownloadStart;
        public event EventHandler OnProjectArchiveUploadComplete;
        public event EventHandler OnProjectArchiveUploadStart;
        public event EventHandler OnProjectClosing;
        public event EventHandler OnProjectClosed;
        public event EventHandler OnProjectLoadFailed;
        public event EventHandler OnProjectSaved;
        public event EventHandler OnProjectCaptionChanged;
        public event EventHandler OnReloadCfcEditor;
        public event EventHandler OnScanDetectionTimerChanged;
        public event EventHandler OnSelectedIndustryChanged;
        public event EventHandler OnSelectedMacroChanged;
        public event EventHandler OnStartDetection;
        public event EventHandler OnTaskChanged;
        public event EventHandler OnSelectedCfcItemChanged;
        public event EventHandler OnToolBoxItemChanged;
        public event EventHandler OnProgressCallbackChanged;
        public event EventHandler OnGatewayChanged;
        public event EventHandler OnShowExtractParameterValuesDialogChanged;
        #endregion

        #region Private Data
        private readonly IEngine engine;
        private readonly IAC30Common14 common;
        /// <summary>
        /// NextPage asks it for the id of the page that follows the current one. Transition rules
        /// reach it through the StateMachine property.
        /// </summary>
        private readonly PageStateMachine stateMachine = new PageStateMachine();
        private readonly StoreManager storeManager = new StoreManager();
        /// <summary>
        /// Only used for recent projects when there is no project manager; otherwise the project
        /// manager's list is used.
        /// </summary>
        private readonly RecentProjectsManager recentProjectsManager = new RecentProjectsManager();
        /// <summary>
        /// Built in the constructor with this instance, so it has subscribed to OnDriveSelected and
        /// OnParameterUploadComplete before anything can raise them.
        /// </summary>
        private readonly DriveHardwareManager driveHardwareManager;
        /// <summary>
        /// Pages that were left by a forward move, so that GotoPreviousPage can pop them. It is
        /// cleared whenever a task is selected, the configuration is read or the start page is
        /// shown, so Back never leads into a list of pages that is no longer shown.
        /// </summary>
        private readonly Stack<IViewModel> history = new Stack<IViewModel>();
        /// <summary>
        /// Stays null when no common library was given or the returned object lacks this interface.
        /// ParameterChangeManager, ParameterDefaultsManager and UploadDownloadManager are all casts
        /// of this one object.
        /// </summary>
        private readonly IParameterSetProvider2 parameterSetProvider;
        private readonly IDriveNetwork5 driveNetwork;
        private readonly IFirmwareVersionManager firmwareVersionManager;
        private readonly ProjectManager projectManager;
        /// <summary>
        /// Created on the first read of ProjectArchiveSvcFactory and cleared again by
        /// ProjectArchiveSvcFactoryDispose.
        /// </summary>
        private IProjectArchiveSvcFactory2 projectArchiveSvcFactory;
        /// <summary>
        /// Created on demand through the CfcEditor property. Members that read this field directly
        /// report defaults until that has happened.
        /// </summary>
        private CfcEditorManager cfcEditorManager;
        private ObservableCollection<ITask> tasks = new ObservableCollection<ITask>();
        private ObservableCollection<IViewModel> pages = new ObservableCollection<IViewModel>();
        /// <summary>
        /// The task page built by Configure. It is always the first entry of Pages and has page id
        /// 0.
        /// </summary>
        private IViewModel taskPage;
        private IViewModel currentPage;
        private ITask selectedTask;
        private IProgressCallback progressCallback;
        /// <summary>
        /// Set by Login and Logout and also writable through Connected. It gates starting and
        /// stopping the application, writing to the drive and extracting parameters.
        /// </summary>
        private bool connected;
        private bool showExtractParametersDialog;
        private int detectionProgress;
        #endregion

        /// <summary>
        /// The wizard of the engine; the drive maker's common library serves its drive and
        /// project services where it is installed.
        /// </summary>
        public WizardManager(IEngine engine, IAC30Common14 common)
        {
            this.engine = engine;
            this.common = common;
            driveHardwareManager = new DriveHardwareManager(this);
            // Without the common library, the four drive and project fields stay null and none of
            // the relays below are attached.
            if (common != null)
            {
                // The as-casts yield null rather than throw when the library returns an older
                // interface, so each of these fields can be null on its own.
                parameterSetProvider = common.CreateParameterSetProvider(false) as IParameterSetProvider2;
                driveNetwork = common.GetDriveNetwork() as IDriveNetwork5;
                firmwareVersionManager = driveNetwork?.FirmwareVersionManager as IFirmwareVersionManager;
                // The project manager is given this instance, so it can call back into the wizard.
                projectManager = new ProjectManager(SystemInstances.ObjectMgr, SystemInstances.LanguageModelMgr as ILanguageModelManager22,
                        engine, firmwareVersionManager as IFirmwareVersionManager3, common.GetProjectTemplateSvcFactory(), this);
                // These relays re-raise the project manager's events with the wizard manager as
                // sender, so pages only need to subscribe here.
                projectManager.OnProjectCaptionChanged += (sender, e) => OnProjectCaptionChanged?.Invoke(this, e);
                projectManager.OnDefaultFolderChanged += (sender, e) => OnDefaultFolderChanged?.Invoke(this, e);
                projectManager.OnSelectedIndustryChanged += (sender, e) => OnSelectedIndustryChanged?.Invoke(this, e);
                if (driveNetwork != null)
                    driveNetwork.DriveSelected += (sender, e) => OnDriveSelected?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Reads the tasks (each with its pages and page transitions) and the store's macros from
        /// the wizard configuration, and shows the task page.
        /// </summary>
        public void Configure(XElement configuration)
        {
            // Tasks are created first because the task view model below is built from them.
            // Replacing the field does not raise any collection change for views bound to the old
            // Tasks.
            tasks = TaskFactory.CreateTasks(configuration, this);
            // A configuration without a Store element still configures the store, with an empty
            // element, so its macro list is reset rather than left over from before.
            storeManager.Configure(configuration.Element("Store") ?? new XElement("Store"));
            taskPage = ViewModelFactory.CreateTaskViewModel(tasks, this);
            Pages = new ObservableCollection<IViewModel> { taskPage };
            // History is cleared before CurrentPage is set, so nothing from an earlier
            // configuration can be reached by Back.
            history.Clear();
            CurrentPage = taskPage;
        }

        #region Pages
        public ObservableCollection<ITask> Tasks => tasks;

        public ITask SelectedTask
        {
            get { return selectedTask; }
            set
            {
                // Only the Pages list is rebuilt and CurrentPage is left unchanged. If the current
                // page is not in the new list, CurrentPageIndex reads -1 until a Goto method moves
                // on.
                selectedTask = value;
                // The task page stays first; the task's own pages follow it.
                var newPages = new ObservableCollection<IViewModel>();
                if (taskPage != null)
                    newPages.Add(taskPage);
                if (value != null)
                    foreach (IViewModel page in value.Pages)
                        newPages.Add(page);
                Pages = newPages;
                // Clearing history keeps Back from returning to pages of the task that was
                // selected before.
                history.Clear();
                OnTaskChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The setter raises no event. SelectedTask and Configure replace the whole collection
        /// instead of editing it.
        /// </summary>
        public ObservableCollection<IViewModel> Pages
        {
            get { return pages; }
            set { pages = value; }
        }

        public IViewModel CurrentPage
        {
            get { return currentPage; }
            set
            {
                // Setting the same page again runs no hooks and raises no event.
                if (currentPage == value)
                    return;
                (currentPage as ViewModelBaseWizardManagerEvents)?.LeavingPage();
                currentPage = value;
                (currentPage as ViewModelBaseWizardManagerEvents)?.EnteringPage();
                OnCurrentPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// -1 when the current page is null or not in Pages.
        /// </summary>
        public int CurrentPageIndex => pages.IndexOf(currentPage);

        /// <summary>
        /// Set by the Goto methods before CurrentPage changes, so OnCurrentPageChanged handlers see
        /// both ends of the move: going from index 1 to index 3 gives PreviousPageIndex 1 and
        /// NextPageIndex 3.
        /// </summary>
        public int NextPageIndex { get; set; }

        public int PreviousPageIndex { get; set; }

        public IPageStateMachine StateMachine => stateMachine;

        /// <summary>The task page has id 0; the others carry the id of their configuration.</summary>
        private static int PageId(IViewModel page)
        {
            // Pages without the base class also get 0.
            return (page as ViewModelBaseWizardManagerEvents)?.Id ?? 0;
        }

        /// <summary>The page the state machine leads to from the current page, or null.</summary>
        private IViewModel NextPage()
        {
            if (selectedTask == null || currentPage == null)
                return null;
            var page = currentPage as ViewModelBaseWizardManagerEvents;
            // A page without the base class counts as valid. The state machine gets the selected
            // task's id, the current page's id and that validity; a negative answer means no next
            // page.
            int next = stateMachine.NextPage(selectedTask.Id, PageId(currentPage), page == null || page.IsPageValid);
            // A page built without an id (the report page) has id 0 like the task page, which the
            // transitions never lead back to.
            return next < 0 ? null : pages.FirstOrDefault(p => p != currentPage && p != taskPage && PageId(p) == next);
        }

        /// <summary>
        /// Asks the state machine again on every read, so the answer follows the current page's
        /// validity.
        /// </summary>
        public bool CanGoToNextPage => NextPage() != null;

        public bool CanGotoPreviousPage => history.Count > 0;

        public void GotoNextPage()
        {
            IViewModel next = NextPage();
            var page = currentPage as ViewModelBaseWizardManagerEvents;
            // The move is dropped when there is no next page or when the current page refuses
            // through OkToLeavePage; in both cases indices and history are left as they are.
            if (next == null || (page != null && !page.OkToLeavePage()))
                return;
            // Indices are set before the push and the page change, so CurrentPageIndex still
            // refers to the page being left.
            PreviousPageIndex = CurrentPageIndex;
            NextPageIndex = pages.IndexOf(next);
            history.Push(currentPage);
            CurrentPage = next;
        }

        public void GotoPreviousPage()
        {
            // A backward move does not consult OkToLeavePage, and it does not record the page it
            // leaves, so there is no forward history to return to.
            if (history.Count == 0)
                return;
            IViewModel previous = history.Pop();
            PreviousPageIndex = CurrentPageIndex;
            NextPageIndex = pages.IndexOf(previous);
            CurrentPage = previous;
        }

        /// <summary>
        /// Returns false until Configure has built the task page.
        /// </summary>
        public bool GotoStartPage()
        {
            if (taskPage == null)
                return false;
            history.Clear();
            PreviousPageIndex = CurrentPageIndex;
            // 0 because Configure and SelectedTask always put the task page first in Pages.
            NextPageIndex = 0;
            CurrentPage = taskPage;
            return true;
        }

        public void GotoSimpleEditor()
        {
            // Finds the first ApplicationIdeVM in the current Pages. Nothing happens when there is
            // none or it is already shown. Unlike GotoNextPage it skips OkToLeavePage, but it
            // pushes history so Back still works.
            IViewModel ide = pages.FirstOrDefault(p => p is ApplicationIdeVM);
            if (ide != null && ide != currentPage)
            {
                PreviousPageIndex = CurrentPageIndex;
                NextPageIndex = pages.IndexOf(ide);
                history.Push(currentPage);
                CurrentPage = ide;
            }
        }

        /// <summary>
        /// With a task selected this gives the task name, " - " and the page name; with no task it
        /// is only the page name, or null when there is no current page.
        /// </summary>
        public string CurrentState => selectedTask == null ? currentPage?.Name : selectedTask.Name + " - " + currentPage?.Name;
        #endregion

        #region Project
        public IProjectManager ProjectManager => projectManager;

        /// <summary>
        /// Without a project manager, this falls back to the path of the engine's primary project,
        /// or null when no project is open.
        /// </summary>
        public string CurrentProject => projectManager != null ? projectManager.CurrentProject : engine.Projects.PrimaryProject?.Path;

        public string CurrentProjectAdaptedString => projectManager?.CurrentProjectAdaptedString ?? CurrentProject;

        public bool ShowCurrentProject => engine.Projects.PrimaryProject != null;

        public string DefaultFolder => projectManager?.DefaultFolder;

        /// <summary>
        /// Taken from the project manager when there is one; otherwise the local recent-projects
        /// list is used.
        /// </summary>
        public ObservableCollection<IFileInfoWrapper> RecentProjects => projectManager != null ? projectManager.RecentProjects : recentProjectsManager.RecentProjects;

        /// <summary>
        /// Returns a new empty list when there is no project manager, so callers can enumerate the
        /// result without a null check.
        /// </summary>
        public List<IFileInfoWrapper> MatchingProjectNames => projectManager?.GetMatchingProjectNames(ProjectForSelectedDrive) ?? new List<IFileInfoWrapper>();

        public List<IProjectTypeWrapper> Industries => projectManager?.Industries;

        public IProjectTypeWrapper SelectedIndustry
        {
            get { return projectManager?.SelectedIndustry; }
            set { if (projectManager != null) projectManager.SelectedIndustry = value; }
        }

        public string ProjectForSelectedDrive => SelectedDrive?.Application;

        public bool ProjectPresentForSelectedDrive
        {
            get
            {
                string path;
                // The found path is discarded; only whether the selected drive's application
                // exists as a project counts. The result is false without a project manager or
                // without a selected drive's application.
                return projectManager != null && ProjectForSelectedDrive != null && projectManager.ProjectPresent(ProjectForSelectedDrive, out path);
            }
        }

        public bool OpenProject()
        {
            bool success = false;
            if (projectManager != null)
                projectManager.BrowseForProject(out success);
            return success;
        }

        /// <summary>
        /// OnProjectLoadFailed is raised both when loading fails and when there is no project
        /// manager to load with.
        /// </summary>
        public bool LoadNewElreViaProject(string filename, bool isFileName = true)
        {
            bool success = false;
            if (projectManager != null)
                projectManager.LoadNewElreViaProject(filename, out success, isFileName);
            if (!success)
                OnProjectLoadFailed?.Invoke(this, EventArgs.Empty);
            return success;
        }

        public bool LoadDefaultProjectForSelectedDrive(bool forceReload, out string filePath)
        {
            bool success = false;
            filePath = null;
            if (projectManager != null)
                projectManager.LoadNewDefaultProjectForSelectedDrive(TargetDriveFW, forceReload, out success, out filePath);
            return success;
        }

        public void NewProject()
        {
            projectManager?.NewProject(SelectedIndustry);
        }

        public bool Save()
        {
            // Without a project manager, the primary project is saved directly; comparing with
            // true turns "no primary project" into false. OnProjectSaved is raised only for a
            // successful save.
            bool saved = projectManager != null ? projectManager.SaveProject() : engine.Projects.PrimaryProject?.Save() == true;
            if (saved)
                OnProjectSaved?.Invoke(this, EventArgs.Empty);
            return saved;
        }

        public void SaveAs()
        {
            if (projectManager != null && projectManager.SaveProjectAs())
                OnProjectSaved?.Invoke(this, EventArgs.Empty);
        }

        public bool SaveAsProjectArchive()
        {
            return projectManager != null && projectManager.SaveProjectAsArchive();
        }

        public bool SaveProjectToDocuments(string project)
        {
            return projectManager != null && projectManager.SaveProjectAs(project);
        }

        public string GetProjectNameForTemplateCopy()
        {
            return projectManager?.GetProjectNameForTemplateCopy();
        }

        public void RemoveFromRecentProjects(IFileInfoWrapper fileInfoWrapper)
        {
            if (projectManager != null)
                projectManager.RemoveFromRecentProjects(fileInfoWrapper);
            else
                recentProjectsManager.RemoveFromRecentProjects(fileInfoWrapper);
        }

        public void ChangeDefaultFolder()
        {
            projectManager?.ChangeDefaultFolder();
        }

        public void ProjectClosing()
        {
            // OnProjectClosing is always raised first. OnProjectClosed follows only when the
            // project manager closes the project, or when there is no manager at all.
            OnProjectClosing?.Invoke(this, EventArgs.Empty);
            if (projectManager == null || projectManager.CloseCurrentProject())
                OnProjectClosed?.Invoke(this, EventArgs.Empty);
        }

        public void CreateReport()
        {
            // Each call builds a new report manager around this instance.
            new ReportManager(this).CreateReport();
        }

        public void OpenAppNotes()
        {
            projectManager?.OpenApplicationManual();
        }
        #endregion

        #region Drive
        public IAC30Common14 Common => common;

        public IDriveNetwork5 DriveNetwork => driveNetwork;

        /// <summary>
        /// Without a drive network, each read returns a new empty collection, so items added to it
        /// are not kept.
        /// </summary>
        public ObservableCollection<IInverterDrive> Drives => driveNetwork?.Drives ?? new ObservableCollection<IInverterDrive>();

        public IInverterDrive10 SelectedDrive
        {
            // Null when there is no network, no selected drive, or the drive lacks
            // IInverterDrive10.
            get { return driveNetwork?.SelectedDrive as IInverterDrive10; }
            set
            {
                if (driveNetwork == null)
                    return;
                driveNetwork.SelectedDrive = value;
                // The industry list is filled for the new drive before OnDriveSelected is raised,
                // so handlers already see it. Setting null skips the refill but still raises the
                // event.
                if (value != null && projectManager != null)
                    projectManager.PopulateIndustryList(value);
                OnDriveSelected?.Invoke(this, EventArgs.Empty);
            }
        }

        public IParameterSetProvider2 ParameterSetProvider => parameterSetProvider;

        /// <summary>
        /// Each of these three is a cast of the one parameter-set provider and is null when the
        /// provider lacks that interface.
        /// </summary>
        public IParameterChangeManager ParameterChangeManager => parameterSetProvider as IParameterChangeManager;

        public IParameterDefaultsManager2 ParameterDefaultsManager => parameterSetProvider as IParameterDefaultsManager2;

        public IUploadDownloadManager4 UploadDownloadManager => parameterSetProvider as IUploadDownloadManager4;

        public IFirmwareVersionManager FirmwareVersionManager => firmwareVersionManager;

        public IDriveHardwareManager DriveHardwareManager => driveHardwareManager;

        public bool HasHardwareConfigErrors => driveHardwareManager.HasHardwareConfigErrors;

        public IMotorDataProvider MotorManager => null;

        public IOnlineManager OnlineManager => SystemInstances.OnlineMgr;

        public bool Connected
        {
            get { return connected; }
            // Setting this directly changes the login state without raising OnLogin or OnLogout.
            set { connected = value; }
        }

        public bool IsDriveOnLine => driveNetwork != null && driveNetwork.DriveConnected;

        public bool IsOkToStartDetection => driveNetwork != null && driveNetwork.IsOkToStartDetection;

        public bool FirstScanStarted { get; set; }

        public int DetectionProgress
        {
            get { return detectionProgress; }
            set
            {
                // The event is raised on every set, even when the value is unchanged.
                detectionProgress = value;
                OnDetectionProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void StartDriveDetection(bool setActiveDeviceAfterScan)
        {
            if (driveNetwork == null)
                return;
            // FirstScanStarted is set and OnStartDetection is raised before the network starts
            // scanning, so listeners are ready for its progress. Without a network nothing
            // happens, the flag included.
            FirstScanStarted = true;
            OnStartDetection?.Invoke(this, EventArgs.Empty);
            driveNetwork.StartDriveDetection(setActiveDeviceAfterScan);
        }

        public void AddDriveByIpAddress()
        {
            // Runs the same detection but asks the network not to make the found drive the active
            // one.
            StartDriveDetection(false);
        }

        public void CreateOfflineDrive()
        {
            driveNetwork?.CreateOfflineDrive();
        }

        public void FlashSelectedDriveGKP()
        {
            driveNetwork?.FlashSelectedDriveGKP();
        }

        public void Connect()
        {
            // Logs in without showing UI, staying logged in and without setting the clock.
            Login(false, true, false);
        }

        public void Login(bool downloadApplication = true, bool partialParameterDownload = false)
        {
            Login(true, true, false, partialParameterDownload);
        }

        /// <summary>
        /// Logs in to the selected drive; without the drive's online device the login fails.
        /// </summary>
        public bool Login(bool showUI, bool stayLoggedIn, bool setRTC, bool partialParameterDownload = false)
        {
            OnBeforeLogin?.Invoke(this, EventArgs.Empty);
            // A login succeeds only when the drive network has an online device and a drive is
            // selected. OnBeforeLogin has already been raised either way, and exactly one of
            // OnLogin or OnLoginFailed follows.
            connected = driveNetwork?.OnlineDevice != null && SelectedDrive != null;
            if (connected)
            {
                SelectedDrive.Connected = true;
                OnLogin?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                OnLoginFailed?.Invoke(this, EventArgs.Empty);
            }
            return connected;
        }

        public void Logout()
        {
            // Marks the drive disconnected when there is one; OnLogout is raised even if no login
            // had happened.
            if (SelectedDrive != null)
                SelectedDrive.Connected = false;
            connected = false;
            OnLogout?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unknown without a drive; OutOfDate only when IsDownloadRequired is true; any other value
        /// reads as UpToDate.
        /// </summary>
        public DownloadStatus ApplicationStatus => SelectedDrive == null ? DownloadStatus.Unknown
            : SelectedDrive.IsDownloadRequired == true ? DownloadStatus.OutOfDate : DownloadStatus.UpToDate;

        public bool CanStartApplication => connected && SelectedDrive?.ApplicationState != ApplicationState.RUN;

        public bool CanStopApplication => connected && SelectedDrive?.ApplicationState == ApplicationState.RUN;

        public void StartApplication()
        {
            // Acts only through the Can check, so a repeated call while running changes nothing
            // and raises no event.
            if (CanStartApplication)
            {
                SelectedDrive.ApplicationState = ApplicationState.RUN;
                OnApplicationStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void StopApplication()
        {
            if (CanStopApplication)
            {
                SelectedDrive.ApplicationState = ApplicationState.STOP;
                OnApplicationStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Writes the project's parameter values to the connected drive.</summary>
        public bool SaveProjectToDrive()
        {
            // True means the write call was made for every data element; the drive's answer is not
            // checked here.
            if (!connected || UploadDownloadManager == null)
                return false;
            UploadDownloadManager.WriteAllParameterValues(parameterSetProvider.GetDataElements());
            return true;
        }

        public bool UploadArchiveFromSelectedDrive()
        {
            return UploadArchiveFromDrive(true);
        }

        /// <summary>
        /// The project archive lies on the drive's storage where the drive library's file
        /// transfer knows it; that library is not in this repository, so no archive is uploaded.
        /// </summary>
        public bool UploadArchiveFromDrive(bool uploadFromSelectedDrive = false)
        {
            return false;
        }

        /// <summary>Reads the parameter values of the connected drive into the project.</summary>
        public bool ExtractParametersFromDrive(bool stayConnected, ParameterExtractMode parameterExtractMode, bool getCurrentValueInDrive = false)
        {
            if (!connected || UploadDownloadManager == null)
                return false;
            // The start and complete events bracket the read. The logout below comes after the
            // complete event, so its handlers, such as the hardware check, run while still
            // connected.
            OnParameterUploadStart?.Invoke(this, EventArgs.Empty);
            UploadDownloadManager.GetParameterValues(parameterSetProvider.GetDataElements(), false);
            OnParameterUploadComplete?.Invoke(this, EventArgs.Empty);
            if (!stayConnected)
                Logout();
            return true;
        }

        public bool ExtractParametersFromCloneFile()
        {
            // Always returns true, whatever the clone file manager does.
            new CloneFileManager(this).OpenCloneFile();
            return true;
        }

        public string TargetDriveFW { get; set; }

        public Version TargetDriveFWVersion
        {
            get
            {
                Version version;
                // Version.TryParse needs at least major and minor: "2.9.1" gives 2.9.1, but "3",
                // an empty string or null gives null.
                return Version.TryParse(TargetDriveFW, out version) ? version : null;
            }
        }

        public bool DeviceMismatch { get; set; }

        public bool DeviceVersionMismatch { get; set; }

        public string DeviceType => SelectedDrive?.DriveType;

        public Version DeviceVersion
        {
            get
            {
                Version version;
                // Falls back to new Version(), which is 0.0, so callers get a value to compare
                // instead of null.
                return Version.TryParse(SelectedDrive?.FirmwareVersion, out version) ? version : new Version();
            }
        }

        /// <summary>
        /// Reads the same drive property as ProjectArchivePresentInternalFlash.
        /// </summary>
        public bool InternalFlashReady => SelectedDrive?.ProjectArchivePresentInternalFlash ?? false;

        public bool SDCardReady => SelectedDrive?.SDCardReady ?? false;

        public bool ProjectArchivePresentSdCard => SelectedDrive?.ProjectArchivePresent ?? false;

        public bool ProjectArchivePresentInternalFlash => SelectedDrive?.ProjectArchivePresentInternalFlash ?? false;

        public bool WriteArchiveAutomatically { get; set; }

        /// <summary>
        /// Guid.Empty when no drive is selected, as is DriveCodeSignatureGuid below.
        /// </summary>
        public Guid DriveDataSignatureGuid => SelectedDrive?.DataSignatureGuid ?? Guid.Empty;

        public Guid DriveCodeSignatureGuid => SelectedDrive?.CodeSignatureGuid ?? Guid.Empty;

        public Guid ProjectDataSignatureGuid { get; private set; }

        public Guid ProjectCodeSignatureGuid { get; private set; }

        /// <summary>
        /// Looks up the provider's data element under the selected-macro tag; null without a
        /// provider.
        /// </summary>
        public IDataElementNode SelectedMacroParameter => parameterSetProvider?.GetDataElement((long)Seldelio.Common.Constants.Tag.SelectedMacroEnum);

        public void ReplaceDevice()
        {
            // Only clears the mismatch flag; the device itself is not touched.
            DeviceMismatch = false;
        }

        /// <summary>
        /// The gateways are managed in the platform's communication settings (not in its
        /// stand-in); the pages read the drive network's gateways anew.
        /// </summary>
        public void ManageGateways()
        {
            OnGatewayChanged?.Invoke(this, EventArgs.Empty);
        }

        public void OpenDriveWebPage()
        {
            // Opens the drive's IP address as an http link with the system's default handler;
            // nothing happens without a selected drive or an address.
            if (!string.IsNullOrEmpty(SelectedDrive?.IPAddress))
                Process.Start("http://" + SelectedDrive.IPAddress);
        }

        public void GetCanOpenEdsFile(EdsSupportedParamListSize selectedCanOpenSupportedParameterList, int selectedCanOpenDeviceRevisionNumber)
        {
            // The CANopen EDS and the PROFINET GSDML files come from the same library call. The
            // PROFINET call below fixes the list to all parameters and the revision to 0.
            common?.GetEdsFile(EdsCommsProtocol.CANOPEN, parameterSetProvider, selectedCanOpenSupportedParameterList, selectedCanOpenDeviceRevisionNumber);
        }

        public void GetProfinetGsdmlFile()
        {
            common?.GetEdsFile(EdsCommsProtocol.PROFINET_IO, parameterSetProvider, EdsSupportedParamListSize.All_Parameters, 0);
        }

        public void CreateFieldbusDataFile()
        {
            common?.CreateFieldbusDataFile(parameterSetProvider);
        }

        public void AddParameterToChannel(IDataElementNode dataElementNode, int channel)
        {
            // Only raises the event with the node and channel; nothing is stored here.
            OnChannelAddParameter?.Invoke(this, new ChartNodeWrapperArgs(dataElementNode, channel));
        }
        #endregion

        #region Application (CFC)
        /// <summary>
        /// The first use of any member that goes through this property creates the editor manager.
        /// BuildErrors, CompileComplete and the toolbox members read the field instead, so they
        /// report 0, false or null until then.
        /// </summary>
        private CfcEditorManager CfcEditor => cfcEditorManager ?? (cfcEditorManager = new CfcEditorManager(this));

        public IEnumerable<IMenuItem> ApplicationMenus => Enumerable.Empty<IMenuItem>();

        public ObservableCollection<IDiagramItem> DiagramItems { get; } = new ObservableCollection<IDiagramItem>();

        public int BuildErrors => cfcEditorManager?.BuildErrors ?? 0;

        public bool HasBuildErrors => BuildErrors > 0;

        public bool CompileComplete => cfcEditorManager?.CompileComplete ?? false;

        public Version CompilerVersion { get; private set; }

        public bool CompilerVersionAvailable => CompilerVersion != null;

        public WinFormsControlWrapper CfcEditorViewControlWrapper => CfcEditor.CfcEditorViewControlWrapper;

        public WinFormsControlWrapper ToolBoxViewControlWrapper => CfcEditor.ToolBoxViewControlWrapper;

        /// <summary>
        /// Each read wraps the editor's message view in a new wrapper.
        /// </summary>
        public WinFormsControlWrapper MessageViewControlWrapper => new WinFormsControlWrapper { View = CfcEditor.MessageView };

        public List<ICfcInstance> CfcInstances => CfcEditor.CfcApplications;

        public ICfcInstance SelectedCfcApplication
        {
            get { return CfcEditor.SelectedCfcApplication; }
            set { CfcEditor.SelectedCfcApplication = value; }
        }

        public List<IDataElementNode6> SelectedToolBoxItemParameters => cfcEditorManager?.SelectedToolBoxItemParameters;

        public string SelectedToolBoxName => cfcEditorManager?.SelectedToolBoxName;

        public string DocumentationKey => cfcEditorManager?.DocumentationKey;

        public string FbPinCounts => string.Empty;

        public void BuildApplication(bool rebuild)
        {
            // OnBuildComplete is raised however the build ended; listeners read BuildErrors or
            // HasBuildErrors for the outcome.
            OnBuildStart?.Invoke(this, EventArgs.Empty);
            CfcEditor.BuildApplication(rebuild);
            OnBuildComplete?.Invoke(this, EventArgs.Empty);
        }

        public void CleanAll()
        {
            CfcEditor.CleanAll();
        }

        public void ReloadCfcEditor()
        {
            CfcEditor.ReloadCfcEditor();
            // The editor is reloaded before the event, so handlers see the reloaded state.
            OnReloadCfcEditor?.Invoke(this, EventArgs.Empty);
        }

        public void RegenerateCFCToolBox()
        {
            OnToolBoxItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public void WritePreparedVarRefs()
        {
        }

        public bool CanWritePreparedVarRefs => false;
        #endregion

        #region Views and services
        public IEngine Engine => engine;

        public IStoreManager StoreManager => storeManager;

        public void RefreshStore()
        {
            OnSelectedMacroChanged?.Invoke(this, EventArgs.Empty);
        }

        public ViewType SelectedViewType { get; set; }

        /// <summary>
        /// Three default ViewType instances, created once with the manager.
        /// </summary>
        public List<ViewType> ViewTypes { get; } = new List<ViewType> { new ViewType(), new ViewType(), new ViewType() };

        public PageMediaSize PageMediaSize { get; set; }

        public IProgressCallback ProgressCallback
        {
            get { return progressCallback; }
            set
            {
                progressCallback = value;
                // Raised on every set, null included, so listeners can drop an old callback.
                OnProgressCallbackChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool ShowExtractParametersDialog
        {
            get { return showExtractParametersDialog; }
            set
            {
                showExtractParametersDialog = value;
                OnShowExtractParameterValuesDialogChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cached after the first successful cast. When there is no common library or the cast
        /// fails, it stays null and is asked for again on the next read.
        /// </summary>
        public IProjectArchiveSvcFactory2 ProjectArchiveSvcFactory => projectArchiveSvcFactory ?? (projectArchiveSvcFactory = common?.GetProjectArchiveSvcFactory() as IProjectArchiveSvcFactory2);

        public void ProjectArchiveSvcFactoryDispose()
        {
            // Only drops the cached factory, so the next read asks the common library for a new
            // one; no Dispose is called on it here.
            projectArchiveSvcFactory = null;
        }

        public IHelpSystemManager GetHelpSystemManager()
        {
            return common?.GetHelpSystemManager();
        }

        /// <summary>
        /// Each read asks the library for a new browser over the current parameter-set provider.
        /// </summary>
        public IParameterTreeBrowser ParameterTreeBrowser => common?.GetParameterTreeBrowserFactory(parameterSetProvider)?.CreateParameterTreeBrowser();

        /// <summary>The project's device against the devices of the repository, in a window.</summary>
        public void OpenProjectDeviceManager()
        {
            if (parameterSetProvider == null)
                return;
            var viewModel = new ProjectDeviceManagerVM(new DeviceUpdateManager(parameterSetProvider));
            var window = new System.Windows.Window { Content = viewModel, DataContext = viewModel, Title = "Project device",
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };
            // The view model ends the dialog through RequestClose. ShowDialog blocks until the
            // window closes, and only then is the view model disposed.
            viewModel.RequestClose += (sender, e) => window.Close();
            window.ShowDialog();
            viewModel.Dispose();
        }

        public void OpenLibraryRepository()
        {
            RunPlatformCommand("installation", "libraryrepository");
        }

        public void OpenLibraryManager()
        {
            OpenEditorOfProjectObject("LibManObject");
        }

        public void OpenSoftParameterEditor()
        {
            OpenEditorOfProjectObject("DriveCustomization");
        }

        /// <summary>The platform's project settings (its compile options) have no dialog in its stand-in.</summary>
        public void OpenProjectOptions()
        {
        }

        public void OpenGvlEditor()
        {
            OpenEditorOfProjectObject("GVLObject");
        }

        /// <summary>Runs the platform's command of those batch words, if it has one.</summary>
        private void RunPlatformCommand(params string[] batchWords)
        {
            PELTELOR.ElreVia.Core.Commands.ICommand command = engine.CommandManager.GetBatchCommand(batchWords);
            // Nothing happens when the platform has no command for those words; the command runs
            // with no arguments.
            command?.ExecuteBatch(new string[0]);
        }

        /// <summary>
        /// Opens the default editor of the primary project's first object whose type has that name
        /// (ignoring an "I" and the letter case), as a double click in the navigator does.
        /// </summary>
        private void OpenEditorOfProjectObject(string typeName)
        {
            IProject project = engine.Projects.PrimaryProject;
            if (project == null || engine.Frame == null)
                return;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (stub != null && stub.ObjectType != null && stub.ObjectType.Name.TrimStart('I').Equals(typeName, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first matching object is opened; the loop ends there.
                    engine.Frame.OpenEditorView(stub, Guid.Empty, null);
                    return;
                }
            }
        }
        #endregion

        public void Dispose()
        {
            // Disposes each page of the current Pages list that implements IDisposable; the others
            // are skipped.
            foreach (IViewModel page in pages)
                (page as IDisposable)?.Dispose();
        }
    }
}
