// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum KindOfDownloadCommand
    {
        Change,
        DeviceReset,
        NormalDownload,
        CreateBootApplication,
        OnlineChange,
        BootProjectChanges,
        BootProject,
        ProjectInformation,
        ONLINE_CHANGE
    }
}
