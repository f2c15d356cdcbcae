// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager6 : PELTELOR.ElreVia.Core.Online.IOnlineManager5
    {
        object MonitoringInstance { get; }

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler AfterApplicationLogin;

        void RaiseFlowControlEnabledChanged(PELTELOR.ElreVia.Core.IOnlineApplication22 onlineApplication);

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef vr);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid appGuid);
    }
}
