// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class EtherCATModuleVendor
    {
        public string Id { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }
}
