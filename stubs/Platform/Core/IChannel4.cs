// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public interface IChannel4 : IChannel3
    {
        Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds);
    }
}
