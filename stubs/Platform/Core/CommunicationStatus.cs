// Stand-in for the platform's communication status of a request on a channel, as the gateway reports
// it while the request runs.
namespace PELTELOR.ElreVia.Core
{
    public enum CommunicationStatus
    {
        Ok = 0,
        ProgressInfo = 1,
        Waiting = 2,
        Busy = 3,
        DeviceBusy = 4,
        DeviceAlreadyConnected = 5,
        UserAnswerNeeded = 6
    }
}
