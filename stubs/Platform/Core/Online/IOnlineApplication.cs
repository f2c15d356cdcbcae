// Stand-in for the platform's IOnlineApplication interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication
    {
        event PELTELOR.ElreVia.Utilities.BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler AfterApplicationLogin;

        event PELTELOR.ElreVia.Core.BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler ApplicationStateChanged;

        event PELTELOR.ElreVia.Core.Online.OperatingStateChangedEventHandler OperatingStateChanged;

        event PELTELOR.ElreVia.Core.CurrentPositionChangedEventHandler CurrentPositionChanged;

        event PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event PELTELOR.ElreVia.Core.DuringApplicationDownloadEventHandler DuringApplicationDownload;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationDownloadEventHandler AfterApplicationDownload;

        event PELTELOR.ElreVia.Core.AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        event PELTELOR.ElreVia.Core.OnForcingVariablesEventHandler OnForcingVariables;

        event PELTELOR.ElreVia.Core.OnWritingVariablesEventHandler OnWritingVariables;

        event PELTELOR.ElreVia.Core.BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;

        event PELTELOR.ElreVia.Core.AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;

        event PELTELOR.ElreVia.Core.AfterApplicationResetEventHandler AfterApplicationReset;

        event PELTELOR.ElreVia.Core.BeforeMonitoringCycleStartingEventHandler BeforeMonitoringCycleStarting;

        event PELTELOR.ElreVia.Core.AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished;

        event PELTELOR.ElreVia.Core.BeforeApplicationResetEventHandler BeforeApplicationReset;

        bool ReleaseForceValues();

        void Stop();

        void SingleCycle();

        void Reset(PELTELOR.ElreVia.Core.ResetOption option);

        void AddMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void RemoveMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void AddFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void RemoveFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void SuspendFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void ResumeFlowExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void CreateBootProject();

        System.IAsyncResult BeginDownload(System.AsyncCallback callback, object state, bool bOnlineChange);

        void EndDownload(System.IAsyncResult asyncResult);

        void WriteVariables(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] ovrs);

        void ForceVariables(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] ovrs);

        void Start();

        void ClearPermanentBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint);

        void SetNextStatement(PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU);

        void SetPermanentBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int nHitCount);

        void SetConditionalBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int nHitCount, string stCondition);

        void SetConditionalBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);

        void SetTemporaryBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks);

        void CreateAppOnDevice(string stParentApplication);

        void ReinitAppOnDevice(string stParentAppName, bool bForceCreate);

        void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate);

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] GetForcedVarRefs();

        string FindIoVariableForDirectAddress(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo addressInfo);

        bool FlowControlEnabled { get; set; }

        event System.EventHandler FlowControlEnabledChanged;

        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.Core.Online.IOnlineDevice OnlineDevice { get; }

        PELTELOR.ElreVia.Core.Online.ApplicationState ApplicationState { get; }

        PELTELOR.ElreVia.Core.OperatingState OperatingState { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation CurrentPosition { get; }

        PELTELOR.ElreVia.Core.Online.ICallStackEntry[] CallStack { get; }

        string CurrentInstancePath { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef CurrentInstanceVarRef { get; }

        int CurrentHitCount { get; }

        bool IsLoggedIn { get; }

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] PreparedVarRefs { get; }

        System.Guid CodeId { get; }

        System.Guid DataId { get; }

        void GetPersistentInfo(out uint uiCRC, out uint uiLength);

        int ApplicationSessionId { get; }

        bool Login(bool bTest);

        System.IAsyncResult BeginLogin(System.AsyncCallback callback, object state);

        void EndLogin(System.IAsyncResult asyncResult);

        void Logout();

        System.IAsyncResult BeginLogout(System.AsyncCallback callback, object state);

        void EndLogout(System.IAsyncResult asyncResult);

        PELTELOR.ElreVia.Core.IApplicationContent ReadApplicationContent();

        PELTELOR.ElreVia.Core.Online.IOnlineApplicationInfo ReadApplicationInfo();

        void StreamDownloadCommand(System.IO.BinaryWriter writer);

        void StreamDownloadCommandForHexFile(System.IO.BinaryWriter writer);

        void DownloadSystemApplication(string stLibraryId);

        void DownloadNoGenerateCode(bool bOnlineChange);

        void Download(bool bOnlineChange);

    }
}
