// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CommunicationStatus
    {
        public static object ProgressInfo { get; set; }

        public static object Ok { get; set; }

        public static object DeviceBusy { get; set; }

        public static object DeviceAlreadyConnected { get; set; }

        public static object Waiting { get; set; }

        public static object Busy { get; set; }

        public static object UserAnswerNeeded { get; set; }
    }
}
