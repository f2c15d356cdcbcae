// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class InfoType
    {
        [XmlElement("Port")]
        public InfoTypePort[] Port { get; set; }

        public string IdentificationAdo { get; set; }

        public bool IdentificationReg134 { get; set; }

        [XmlIgnore]
        public bool IdentificationReg134Specified { get; set; }
    }
}
