// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class IndexType
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }

        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }
    }
}
