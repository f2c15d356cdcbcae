// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILoggerServiceHandler
    {
        string[] EndGetLoggerNames(IAsyncResult asRes);

        IAsyncResult BeginGetLoggerNames(AsyncCallback arg0, ILoggerServiceHandler handler);

        Hashtable EndGetComponentName(IAsyncResult ar);

        IAsyncResult BeginGetComponentName(AsyncCallback arg0, ILoggerServiceHandler loggerServiceHandler, uint[] arCompIDs);

        System.Collections.Generic.IEnumerable<ILoggerEntries> EndGetLoggerEntries(IAsyncResult asyncResult);

        IAsyncResult BeginGetLoggerEntries(AsyncCallback arg0, ILoggerServiceHandler handler, uint handle, DateTime oldTimeStamp, string identifier);
    }
}
