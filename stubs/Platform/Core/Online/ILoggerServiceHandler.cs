// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILoggerServiceHandler
    {
        string[] EndGetLoggerNames(System.IAsyncResult asRes);

        System.IAsyncResult BeginGetLoggerNames(System.AsyncCallback arg0, PELTELOR.ElreVia.Core.Online.ILoggerServiceHandler handler);

        System.Collections.Hashtable EndGetComponentName(System.IAsyncResult ar);

        System.IAsyncResult BeginGetComponentName(System.AsyncCallback arg0, PELTELOR.ElreVia.Core.Online.ILoggerServiceHandler loggerServiceHandler, uint[] arCompIDs);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.ILoggerEntries> EndGetLoggerEntries(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginGetLoggerEntries(System.AsyncCallback arg0, PELTELOR.ElreVia.Core.Online.ILoggerServiceHandler handler, uint handle, System.DateTime oldTimeStamp, string identifier);
    }
}
