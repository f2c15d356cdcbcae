// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum SyncOnlineFileTiming
    {
        AfterDownload,
        BeforeBootProjectTransfer,
        AfterBootProjectTransfer,
        BEFORE_LOGIN,
        BEFORE_START,
        AFTER_DOWNLOAD,
        WithDownload
    }
}
