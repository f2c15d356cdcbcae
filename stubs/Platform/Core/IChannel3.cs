// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public interface IChannel3 : IChannel2
    {
        IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream request);
    }
}
