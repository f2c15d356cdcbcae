// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager2 : IOnlineManager
    {
        event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event AfterApplicationDownloadEventHandler AfterApplicationDownload;

        IOnlineVarRef CreateWatch(IVarRef varRef);
    }
}
