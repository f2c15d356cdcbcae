// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ASYNCRESULT
    {
        public ASYNCRESULT()
        {
        }
        public IntPtr pUser { get; set; }

        public PFASYNCCALLBACK pfCallback { get; set; }

        public uint ulRequestId { get; set; }
    }
}
