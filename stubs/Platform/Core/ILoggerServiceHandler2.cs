// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ILoggerServiceHandler2 : ILoggerServiceHandler
    {

        IAsyncResult BeginGetLoggerEntries(AsyncCallback arg0, ILoggerServiceHandler2 loggerServiceHandler, int handle, int timeStamp, string identifier);
    }
}
