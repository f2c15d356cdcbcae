// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class ASYNCRESULT
    {
        public ASYNCRESULT()
        {
        }
        public System.IntPtr pUser { get; set; }

        public PELTELOR.ElreVia.Core.PFASYNCCALLBACK pfCallback { get; set; }

        public uint ulRequestId { get; set; }
    }
}
