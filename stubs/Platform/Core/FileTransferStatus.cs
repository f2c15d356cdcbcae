// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum FileTransferStatus
    {
        ERR_INVALID_RESULT_PACKAGE,
        ERR_INVALID_FILE,
        ERR_CONCURRENT_FILE_TRANSFER,
        ERR_INVALID_SIZE,
        ERR_INVALID_CRC,
        ERR_NOT_ENOUGH_MEMORY,
        ERR_NOT_IMPLEMENTED
    }
}
