// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeSlotsModulePdoGroup
    {
        [System.Xml.Serialization.XmlAttribute]
        public string TxPdo { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string RxPdo { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Alignment { get; set; }

        public bool AlignmentSpecified { get; set; }
    }
}
