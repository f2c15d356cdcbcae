// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpModeSM
    {
        [System.Xml.Serialization.XmlElement("Pdo")]
        public DeviceTypeDCOpModeSMPdo[] Pdo { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int No { get; set; }
    }
}
