// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeHideType
    {
        [System.Xml.Serialization.XmlAttribute]
        public string RevisionNo { get; set; }
    }
}
