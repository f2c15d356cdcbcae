// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IChannel3 : PELTELOR.ElreVia.Core.IChannel2
    {
        System.IAsyncResult BeginThreadedSendRequest(System.AsyncCallback asyncCallback, object state, System.IO.Stream request);
    }
}
