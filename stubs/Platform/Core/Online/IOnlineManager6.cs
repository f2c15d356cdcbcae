// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager6 : IOnlineManager5
    {
        object MonitoringInstance { get; }

        void RaiseFlowControlEnabledChanged(IOnlineApplication22 onlineApplication);
    }
}
