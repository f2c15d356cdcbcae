// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class NameType
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string LcId { get; set; }
    }
}
