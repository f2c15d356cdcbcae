// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum PacketState
    {
        PKS_STARTED,
        PKS_STOPPED,
        PKS_INVALID,
        DownloadOk,
        Idle
    }
}
