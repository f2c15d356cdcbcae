// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpModeSMPdo
    {
        [System.Xml.Serialization.XmlAttribute]
        public int OSFac { get; set; }

        public bool OSFacSpecified { get; set; }

        [System.Xml.Serialization.XmlText]
        public string Value { get; set; }
    }
}
