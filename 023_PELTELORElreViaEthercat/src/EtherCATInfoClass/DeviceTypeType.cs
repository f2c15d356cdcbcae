// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DeviceTypeType
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string RevisionNo { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public int ModulePdoGroup { get; set; }

        [XmlIgnore]
        public bool ModulePdoGroupSpecified { get; set; }
    }
}
