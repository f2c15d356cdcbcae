// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IChannel4 : PELTELOR.ElreVia.Core.IChannel3
    {
        System.IO.Stream EndSendRequestWithoutActiveWait(System.IAsyncResult result, int nTimeoutSeconds);
    }
}
