// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PFASYNCCALLBACK
    {
        public PFASYNCCALLBACK(System.Action<PELTELOR.ElreVia.Core.Online.ASYNCRESULT> enumDevicesAsyncCallback)
        {
        }
    }
}
