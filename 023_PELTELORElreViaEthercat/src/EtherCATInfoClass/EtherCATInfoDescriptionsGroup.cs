// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfoDescriptionsGroup
    {
        [XmlElement("Name", typeof(NameType))]
        public object[] Name { get; set; }

        public string Type { get; set; }
    }
}
