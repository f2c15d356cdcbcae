// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum DevicesDownloadState
    {
        Pending,
        Canceled,
        Downloading,
        Installing,
        InstallationFinished,
        InstallationError,
        FileNotFound,
        DownloadError,
        DownloadFinished
    }
}
