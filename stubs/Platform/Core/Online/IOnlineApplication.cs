// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }

        ApplicationState ApplicationState { get; }

        Guid ApplicationGuid { get; }

        int ApplicationSessionId { get; }

        IOnlineDevice OnlineDevice { get; }

        OperatingState OperatingState { get; }

        ICallStackEntry[] CallStack { get; }

        event CurrentPositionChangedEventHandler CurrentPositionChanged;

        event OperatingStateChangedEventHandler OperatingStateChanged;

        event ApplicationStateChangedEventHandler ApplicationStateChanged;

        event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        Guid DataId { get; }

        Guid CodeId { get; }

        IDataLocation CurrentPosition { get; }

        int CurrentHitCount { get; }

        string CurrentInstancePath { get; }

        void Logout();

        void Download(bool arg0);

        bool Login(bool arg0);

        void WriteVariables(IOnlineVarRef[] ivrsa);

        void Stop();

        void Start();

        void CreateAppOnDevice(string stParentObjectName);

        void StreamDownloadCommand(BinaryWriter writer);

        void RemoveMonitoringExpression(IMonitoringExpression monexp);

        void AddMonitoringExpression(IMonitoringExpression monexp);

        void SetTemporaryBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks);

        void ClearPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint);

        void SetPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string instancePath, string[] tasks, HitCountCondition hitCountCondition, int hitCount);
    }
}
