// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum DownloadProgress
    {
        ReadingFileInfo,
        InitDownload,
        Download,
        Finished,
        notStarted,
        initialize,
        loading,
        end,
        Initialize,
        InProgress,
        Filling,
        FileInfoRequest,
        FileHandleRequest,
        DataTransfer,
        TransferComplete,
        DLPROGRESS_INIT,
        DLPROGRESS_TRANSFER,
        DLPROGRESS_FINISHED,
        Size,
        StartOfTransfer,
        Finalize,
        ReadingInfo
    }
}
