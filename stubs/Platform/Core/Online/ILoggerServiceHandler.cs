// Stand-in for the platform's logger service handler: reads the loggers of a device, their entries
// and the names of the components that wrote them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILoggerServiceHandler
    {
        IAsyncResult BeginGetLoggerNames(AsyncCallback callback, object state);

        string[] EndGetLoggerNames(IAsyncResult asyncResult);

        IAsyncResult BeginGetComponentName(AsyncCallback callback, object state, uint[] arCompIDs);

        Hashtable EndGetComponentName(IAsyncResult asyncResult);

        IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object state, uint uiHandle, DateTime oldTimeStamp, string stLogger);

        IEnumerable<ILoggerEntries> EndGetLoggerEntries(IAsyncResult asyncResult);
    }
}
