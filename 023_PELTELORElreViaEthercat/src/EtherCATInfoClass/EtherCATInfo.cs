// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfo
    {
        public EtherCATInfoDescriptions Descriptions { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoVendor Vendor { get; set; }
    }
}
