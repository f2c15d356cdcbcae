// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum UploadProgress
    {
        ReadingFileInfo,
        InitDownload,
        Download,
        Finished,
        FileInfoRequest,
        FileHandleRequest,
        DataTransfer,
        TransferComplete,
        Size,
        StartOfTransfer,
        Upload,
        Finalize,
        AUTHORIZATION_FILE_CREATION,
        DETERMINE_FILENAME,
        UPLOADING_FILE,
        COMPLETING
    }
}
