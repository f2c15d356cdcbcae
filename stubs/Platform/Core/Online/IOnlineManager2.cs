// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager2 : PELTELOR.ElreVia.Core.Online.IOnlineManager
    {
        event PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationDownloadEventHandler AfterApplicationDownload;

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetOnlineDevice(System.Guid resObjectGuid);
    }
}
