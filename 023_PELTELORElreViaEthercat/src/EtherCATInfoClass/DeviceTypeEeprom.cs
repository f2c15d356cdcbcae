// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    /// <summary>
    /// Each Items entry pairs with the ItemsElementName entry at the same index, which tells
    /// XmlSerializer whether it is a ByteSize string or hex-encoded ConfigData bytes.
    /// </summary>
    public class DeviceTypeEeprom
    {
        [XmlAttribute]
        public bool AssignToPdi { get; set; }

        /// <summary>
        /// XmlSerializer writes AssignToPdi only while this is true, and sets it on reading when
        /// the attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool AssignToPdiSpecified { get; set; }

        [XmlElement("ByteSize", typeof(string))]
        [XmlElement("ConfigData", typeof(byte[]), DataType = "hexBinary")]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlIgnore]
        public ItemsChoiceType2[] ItemsElementName { get; set; }
    }
}
