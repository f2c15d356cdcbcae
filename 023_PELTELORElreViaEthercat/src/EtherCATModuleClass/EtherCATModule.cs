// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class EtherCATModule
    {
        [XmlArrayItem("Module")]
        public ModuleType[] Modules { get; set; }

        public EtherCATModuleVendor Vendor { get; set; }
    }
}
