// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlineEventCause
    {
        OfflineDownloadToFile,
        AllForcesReleased,
        BuildBootApplication,
        Write,
        EndOfBuffer,
        Force,
        FROM_SAME_ONLINE_MANAGEMENT
    }
}
