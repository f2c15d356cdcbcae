// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FileDownloadNotificationMode
    {
        public static PELTELOR.ElreVia.Core.FileDownloadNotificationMode Resource { get; set; }

        public static PELTELOR.ElreVia.Core.FileDownloadNotificationMode Application { get; set; }

        public static PELTELOR.ElreVia.Core.FileDownloadNotificationMode ResourceFinished { get; set; }

        public static PELTELOR.ElreVia.Core.FileDownloadNotificationMode ApplicationFinished { get; set; }
    }
}
