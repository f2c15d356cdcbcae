// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ModuleInfoT
    {
        public FamilyT Family { get; set; }

        public object CategoryRef { get; set; }

        public IName Name { get; set; }

        public IOrderNumber OrderNumber { get; set; }

        public object InfoText { get; set; }

        public IHardwareRelease HardwareRelease { get; set; }

        public ISoftwareRelease SoftwareRelease { get; set; }

        public IVendorName VendorName { get; set; }
    }
}
