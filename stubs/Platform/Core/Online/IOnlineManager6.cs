// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager6 : IOnlineManager5
    {
        object MonitoringInstance { get; }

        event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        void RaiseFlowControlEnabledChanged(IOnlineApplication22 onlineApplication);

        IOnlineVarRef CreateWatch(IVarRef vr);

        IOnlineApplication GetApplication(Guid appGuid);
    }
}
