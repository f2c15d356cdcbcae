/*
 * Declares one contract, IWizardManager, that bundles notifications, commands and state for
 * projects, drives, builds, pages and parameter extraction, along with the ParameterExtractMode
 * enum that one extraction method takes. The interface holds no logic or fields of its own. An
 * implementer owns all state, decides when each event fires, and decides which order of calls it
 * accepts. Most events carry no data, so subscribers learn what changed by reading the properties
 * once the event arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Printing;
using EvreZo.Common;
using EvreZo.Common.HelpSystem;
using EvreZo.Common.ParameterTreeBrowser;
using EvreZo.Common.ProjectArchiveSvc;
using EvreZo.Common.ProjectTemplates;
using EvreZo.Common.SoftParameters;
using EvreZo.Inverter.BrilaVia.Model.Managers;
using EvreZo.Inverter.BrilaVia.View;
using Seldelio.Common.Interfaces;
using Seldelio.Common.Motors;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
	/// <summary>
	/// Any implementing class must supply every event, method and property below, including a
	/// setter wherever one is declared, since none of these members has a default body.
	/// </summary>
	public interface IWizardManager
	{
		/// <summary>
		/// Plain EventHandler events pass only a sender and EventArgs. Only OnChannelAddParameter,
		/// OnBeforeApplicationlogout and OnAfterApplicationLogin carry typed arguments. A
		/// subscription keeps the handler's target reachable from the implementer until it is
		/// removed with -=.
		/// </summary>
		event EventHandler OnAfterLibrariesLoaded;
		event EventHandler OnApplicationStateChanged;

		event EventHandler OnApplicationStatusChanged;

		event EventHandler OnHardwareConfigErrorsChanged;

		event EventHandler OnBeforeLogin;

		event EventHandler OnBuildStart;

		event EventHandler OnBuildComplete;

		/// <summary>
		/// Add handlers get a ChartNodeWrapperArgs, but OnChannelRemoveParameter uses plain
		/// EventArgs, so remove handlers get no node data from the event itself.
		/// </summary>
		event EventHandler<ChartNodeWrapperArgs> OnChannelAddParameter;

		event EventHandler OnChannelRemoveParameter;

		event EventHandler OnCurrentPageChanged;

		event EventHandler OnDefaultFolderChanged;

		event EventHandler OnDetectionComplete;

		event EventHandler OnDetectionProgressChanged;

		event EventHandler OnDetectionScanStatusChanged;

		event EventHandler OnDriveSelected;

		event EventHandler OnLogin;

		event EventHandler OnLoginFailed;

		/// <summary>
		/// OnBeforeApplicationlogout uses OnlineCancelEventArgs and OnAfterApplicationLogin uses
		/// OnlineEventArgs, while OnLogin and OnLogout carry nothing.
		/// </summary>
		event EventHandler<OnlineCancelEventArgs> OnBeforeApplicationlogout;
		event EventHandler<OnlineEventArgs> OnAfterApplicationLogin;
		event EventHandler OnLogout;

		event EventHandler OnMappingParametersChanged;

		event EventHandler OnParameterUploadComplete;

		event EventHandler OnParameterUploadStart;

		event EventHandler OnProjectArchiveDownloadComplete;

		event EventHandler OnProjectArchiveDownloadStart;

		event EventHandler OnProjectArchiveUploadComplete;

		event EventHandler OnProjectArchiveUploadStart;

		event EventHandler OnProjectClosing;

		event EventHandler OnProjectClosed;

		event EventHandler OnProjectLoadFailed;

		event EventHandler OnProjectSaved;

		event EventHandler OnProjectCaptionChanged;

		event EventHandler OnReloadCfcEditor;

		event EventHandler OnScanDetectionTimerChanged;

		event EventHandler OnSelectedIndustryChanged;

		event EventHandler OnSelectedMacroChanged;

		event EventHandler OnStartDetection;

		event EventHandler OnTaskChanged;
		event EventHandler OnSelectedCfcItemChanged;
		event EventHandler OnToolBoxItemChanged;
		event EventHandler OnProgressCallbackChanged;
		event EventHandler OnGatewayChanged;
		event EventHandler OnShowExtractParameterValuesDialogChanged;

		void AddDriveByIpAddress();
		void AddParameterToChannel(IDataElementNode dataElementNode, int channel);
		void BuildApplication(bool rebuild);
		void CleanAll();
		void Connect();
		void CreateOfflineDrive();
		bool SaveProjectToDrive();
		void FlashSelectedDriveGKP();
		string GetProjectNameForTemplateCopy();
		void GotoNextPage();
		void GotoPreviousPage();
		void GotoSimpleEditor();
		bool GotoStartPage();
		/// <summary>
		/// Because filePath is an out parameter, the implementation must assign it on every normal
		/// return, so callers get a value even when the result is false.
		/// </summary>
		bool LoadDefaultProjectForSelectedDrive(bool forceReload, out string filePath);
		/// <summary>
		/// Optional defaults bind at the call site from the declared type:
		/// LoadNewElreViaProject(name) called on an IWizardManager reference passes isFileName as
		/// true, whatever default an implementation declares.
		/// </summary>
		bool LoadNewElreViaProject(string filename, bool isFileName = true);
		/// <summary>
		/// Overload resolution follows the argument count. Login(), Login(x) and Login(x, y) bind
		/// here, with downloadApplication defaulting to true and nothing returned. Login(a, b, c)
		/// or four arguments bind to the next overload, which returns a bool.
		/// </summary>
		void Login(bool downloadApplication = true, bool partialParameterDownload = false);
		bool Login(bool showUI, bool stayLoggedIn, bool setRTC, bool partialParameterDownload = false);
		void Logout();
		void ManageGateways();
		List<IFileInfoWrapper> MatchingProjectNames { get; }
		bool OpenProject();
		void RefreshStore();
		void ReloadCfcEditor();
		void RemoveFromRecentProjects(IFileInfoWrapper fileInfoWrapper);
		bool Save();
		void SaveAs();
		bool SaveProjectToDocuments(string project);
        void StartApplication();
        void StartDriveDetection(bool setActiveDeviceAfterScan);
        void StopApplication();
		bool UploadArchiveFromSelectedDrive();
		bool UploadArchiveFromDrive(bool uploadFromSelectedDrive = false);
		/// <summary>
		/// With only the two required arguments, getCurrentValueInDrive is false, and
		/// parameterExtractMode takes one of the three values declared at the end of this file.
		/// </summary>
		bool ExtractParametersFromDrive(bool stayConnected, ParameterExtractMode parameterExtractMode, bool getCurrentValueInDrive = false);
		bool ExtractParametersFromCloneFile();
		IEnumerable<IMenuItem> ApplicationMenus { get; }
		DownloadStatus ApplicationStatus { get; }
		int BuildErrors { get; }
		bool HasBuildErrors { get; }
		bool HasHardwareConfigErrors { get; }
		bool CanGoToNextPage { get; }
		bool CanGotoPreviousPage { get; }
		bool CanStartApplication { get; }
		bool CanStopApplication { get; }
        WinFormsControlWrapper CfcEditorViewControlWrapper { get; }
        List<ICfcInstance> CfcInstances { get; }
        IAC30Common14 Common { get; }
		bool CompileComplete { get; }
		/// <summary>
		/// Callers can assign CurrentPage, NextPageIndex and PreviousPageIndex through this
		/// interface, but can only read CurrentPageIndex.
		/// </summary>
		IViewModel CurrentPage { get; set; }
		int CurrentPageIndex { get; }
		string CurrentProject { get; }
		string CurrentProjectAdaptedString { get; }
		string CurrentState { get; }
		int DetectionProgress { get; set; }
		bool DeviceMismatch { get; set; }
		bool DeviceVersionMismatch { get; set; }
		string DeviceType { get; }

		Version DeviceVersion { get; }
        Version CompilerVersion { get; }
        bool CompilerVersionAvailable { get; }
		/// <summary>
		/// ObservableCollection raises CollectionChanged on add, remove and replace, so bindings to
		/// DiagramItems, Drives, Pages, RecentProjects and Tasks follow item changes without a
		/// separate event.
		/// </summary>
		ObservableCollection<IDiagramItem> DiagramItems { get; }
        void OpenDriveWebPage();

        IDriveNetwork5 DriveNetwork { get; }
		ObservableCollection<IInverterDrive> Drives { get; }
		IEngine Engine { get; }
        bool FirstScanStarted { get; set; }
        IFirmwareVersionManager FirmwareVersionManager { get; }
		List<IProjectTypeWrapper> Industries { get; }
		bool IsDriveOnLine { get; }
		bool IsOkToStartDetection { get; }
		WinFormsControlWrapper MessageViewControlWrapper { get; }
		IMotorDataProvider MotorManager { get; }
		void ReplaceDevice();
		int NextPageIndex { get; set; }
		IOnlineManager OnlineManager { get; }
		PageMediaSize PageMediaSize { get; set; }
		ObservableCollection<IViewModel> Pages { get; set; }
		IParameterChangeManager ParameterChangeManager { get; }
		IParameterDefaultsManager2 ParameterDefaultsManager { get; }
        IDriveHardwareManager DriveHardwareManager { get; }
        IParameterSetProvider2 ParameterSetProvider { get; }
		int PreviousPageIndex { get; set; }
		IProgressCallback ProgressCallback { get; set; }
		string ProjectForSelectedDrive { get; }
		IProjectManager ProjectManager { get; }
		string DefaultFolder { get; }
		bool ProjectPresentForSelectedDrive { get; }
		ObservableCollection<IFileInfoWrapper> RecentProjects { get; }
        ICfcInstance SelectedCfcApplication { get; set; }
		/// <summary>
		/// SelectedDrive is typed IInverterDrive10 while Drives holds IInverterDrive, so any value
		/// assigned here must implement IInverterDrive10.
		/// </summary>
		IInverterDrive10 SelectedDrive { get; set; }
		IProjectTypeWrapper SelectedIndustry { get; set; }
		IDataElementNode SelectedMacroParameter { get; }
		ITask SelectedTask { get; set; }
		ViewType SelectedViewType { get; set; }
		bool ShowCurrentProject { get; }
		IPageStateMachine StateMachine { get; }
		IStoreManager StoreManager { get; }
		string TargetDriveFW { get; set; }
		Version TargetDriveFWVersion { get; }
		ObservableCollection<ITask> Tasks { get; }
		WinFormsControlWrapper ToolBoxViewControlWrapper { get; }
		IUploadDownloadManager4 UploadDownloadManager { get; }
		List<ViewType> ViewTypes { get; }

		IProjectArchiveSvcFactory2 ProjectArchiveSvcFactory { get; }
		void ProjectArchiveSvcFactoryDispose();
		/// <summary>
		/// Connected has a public setter, so any holder of the interface can change it directly,
		/// apart from Connect, Login and Logout.
		/// </summary>
		bool Connected { get; set; }
        void OpenProjectDeviceManager();
        void OpenLibraryRepository();
		void OpenLibraryManager();
		void OpenSoftParameterEditor();
		void OpenProjectOptions();
		bool InternalFlashReady { get; }
		bool SDCardReady { get; }
        Guid ProjectDataSignatureGuid { get; }
        Guid ProjectCodeSignatureGuid { get; }
        Guid DriveDataSignatureGuid { get; }
        Guid DriveCodeSignatureGuid { get; }
        void CreateReport();
        bool ProjectArchivePresentSdCard { get; }
        bool ProjectArchivePresentInternalFlash { get; }
        bool WriteArchiveAutomatically { get; set; }
        string SelectedToolBoxName { get; }

        void RegenerateCFCToolBox();
		void NewProject();
        void WritePreparedVarRefs();
        bool CanWritePreparedVarRefs { get; }
        void ChangeDefaultFolder();
        void OpenAppNotes();
        void GetCanOpenEdsFile(EdsSupportedParamListSize selectedCanOpenSupportedParameterList, int selectedCanOpenDeviceRevisionNumber);
        void CreateFieldbusDataFile();

        EvreZo.Common.HelpSystem.IHelpSystemManager GetHelpSystemManager();
        bool SaveAsProjectArchive();
        void ProjectClosing();

        void GetProfinetGsdmlFile();
        bool ShowExtractParametersDialog { get; set; }

        string DocumentationKey { get; }

        List<IDataElementNode6> SelectedToolBoxItemParameters { get; }
        string FbPinCounts { get; }

        IParameterTreeBrowser ParameterTreeBrowser { get; }
        void OpenGvlEditor();
    }

    /// <summary>
    /// Values are fixed explicitly at 0, 1 and 2, and default(ParameterExtractMode) is Full.
    /// Renumbering would change the meaning of any stored or cast value.
    /// </summary>
    public enum ParameterExtractMode {
		Full = 0,
		Power = 1,
		NonPower = 2
	}
}
