// Stand-in for the platform's function that the gateway's native client library calls when an
// asynchronous call completes.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public delegate void PFASYNCCALLBACK(ref ASYNCRESULT pAsyncRes);
}
