// Stand-in for the platform's state of an asynchronous call of the gateway's native client
// library: the caller's value, the function called when the call completes and the request id
// that the library gives it.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Core.Online
{
    [StructLayout(LayoutKind.Sequential)]
    public struct ASYNCRESULT
    {
        public IntPtr pUser;
        public PFASYNCCALLBACK pfCallback;
        public uint ulRequestId;
    }
}
