// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ILoggerServiceHandler2 : ILoggerServiceHandler
    {

        IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object state, uint uiHandle, uint uiTimeStamp, string stLogger);
    }
}
