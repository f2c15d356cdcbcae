// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ModuleInfoT
    {
        public PELTELOR.ElreVia.Core.FamilyT Family { get; set; }

        public object CategoryRef { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IName Name { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IOrderNumber OrderNumber { get; set; }

        public object InfoText { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IHardwareRelease HardwareRelease { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ISoftwareRelease SoftwareRelease { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IVendorName VendorName { get; set; }
    }
}
