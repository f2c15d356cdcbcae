// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }

        PELTELOR.ElreVia.Core.Online.ApplicationState ApplicationState { get; }

        System.Guid ApplicationGuid { get; }

        int ApplicationSessionId { get; }

        PELTELOR.ElreVia.Core.Online.IOnlineDevice OnlineDevice { get; }

        PELTELOR.ElreVia.Core.OperatingState OperatingState { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICallStackEntry[] CallStack { get; }

        event PELTELOR.ElreVia.Core.CurrentPositionChangedEventHandler CurrentPositionChanged;

        event PELTELOR.ElreVia.Core.Online.OperatingStateChangedEventHandler OperatingStateChanged;

        event PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler ApplicationStateChanged;

        event PELTELOR.ElreVia.Core.BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event PELTELOR.ElreVia.Utilities.BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler AfterApplicationLogin;

        System.Guid DataId { get; }

        System.Guid CodeId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation CurrentPosition { get; }

        int CurrentHitCount { get; }

        string CurrentInstancePath { get; }

        void Logout();

        void Download(bool arg0);

        bool Login(bool arg0);

        void WriteVariables(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] ivrsa);

        void Stop();

        void Start();

        void CreateAppOnDevice(string stParentObjectName);

        void StreamDownloadCommand(System.IO.BinaryWriter writer);

        void RemoveMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void AddMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void SetTemporaryBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks);

        void ClearPermanentBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint);

        void SetPermanentBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string instancePath, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int hitCount);
    }
}
