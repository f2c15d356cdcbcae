// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice10 : IOnlineDevice9
    {
        System.IAsyncResult BeginExecuteThreadedService(PELTELOR.ElreVia.Core.Online.IServiceWriter service, System.AsyncCallback callback, object state, int nThreadID);
    }
}
