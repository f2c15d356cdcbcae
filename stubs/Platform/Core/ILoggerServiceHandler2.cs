// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILoggerServiceHandler2 : PELTELOR.ElreVia.Core.Online.ILoggerServiceHandler
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.ILoggerEntries> EndGetLoggerEntries(System.IAsyncResult ar);

        System.IAsyncResult BeginGetLoggerEntries(System.AsyncCallback arg0, PELTELOR.ElreVia.Core.ILoggerServiceHandler2 loggerServiceHandler, int handle, int timeStamp, string identifier);
    }
}
