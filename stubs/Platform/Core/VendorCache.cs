// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class VendorCache
    {
        public VendorCache()
        {
        }
        public void AddVendor(IVendorDescription descr, object loc)
        {
            throw new NotImplementedException();
        }

        public IVendorDescription GetVendor(int nVendorId, out object src)
        {
            throw new NotImplementedException();
        }
    }
}
