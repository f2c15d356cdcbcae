// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class FileDownloadNotificationMode
    {
        public static FileDownloadNotificationMode Resource { get; set; }

        public static FileDownloadNotificationMode Application { get; set; }

        public static FileDownloadNotificationMode ResourceFinished { get; set; }

        public static FileDownloadNotificationMode ApplicationFinished { get; set; }
    }
}
