// Stand-in for the platform's file download notification mode: what the device is told before and
// after files of an application or of a resource are transferred.
namespace PELTELOR.ElreVia.Core
{
    public enum FileDownloadNotificationMode : uint
    {
        Application = 1,
        ApplicationFinished = 2,
        Resource = 3,
        ResourceFinished = 4
    }
}
