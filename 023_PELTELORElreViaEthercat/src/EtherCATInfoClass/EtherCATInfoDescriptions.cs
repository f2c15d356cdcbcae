// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfoDescriptions
    {
        [XmlArrayItem("Group")]
        public EtherCATInfoDescriptionsGroup[] Groups { get; set; }

        [XmlArrayItem("Device")]
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }

        [XmlArrayItem("Module")]
        public EtherCATInfoDescriptionsModule[] Modules { get; set; }
    }
}
