// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DeviceTypeProfile
    {
        [XmlElement("ChannelInfo")]
        public object Item { get; set; }

        [XmlIgnore]
        public object[] Items1 { get; set; }
    }
}
