// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VendorCache
    {
        public VendorCache()
        {
        }
        public void AddVendor(PELTELOR.ElreVia.Core.IVendorDescription descr, object loc)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.IVendorDescription GetVendor(int nVendorId, out object src)
        {
            throw new System.NotImplementedException();
        }
    }
}
