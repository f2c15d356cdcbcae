// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceIdentityT
    {
        public string VendorID { get; set; }

        public string DeviceID { get; set; }
        public IVendorName VendorName { get; set; }
    }
}
