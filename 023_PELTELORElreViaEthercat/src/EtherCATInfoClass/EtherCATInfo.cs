// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfo
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.IDescriptions Descriptions { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoVendor Vendor { get; set; }
    }
}
