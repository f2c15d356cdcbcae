// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceIdentityT
    {
        public string VendorID { get; set; }

        public string DeviceID { get; set; }
        public PELTELOR.ElreVia.ProfinetIO.GSDML.IVendorName VendorName { get; set; }
    }
}
