// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    /// <summary>
    /// Holds one device entry of an EtherCAT description as XmlSerializer reads it. Repeated
    /// elements such as Profile, RxPdo, TxPdo, Name, HideType and SubDevice map to arrays. Slots,
    /// Dc, Eeprom, Mailbox and Info are single child elements, and only Physics is an attribute.
    /// </summary>
    public class EtherCATInfoDescriptionsDevice
    {
        public DeviceTypeSlots Slots { get; set; }

        public DeviceTypeType Type { get; set; }

        [XmlElement("Profile")]
        public DeviceTypeProfile[] Profile { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        public DeviceTypeDc Dc { get; set; }

        public DeviceTypeEeprom Eeprom { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.MailboxType Mailbox { get; set; }

        public InfoType Info { get; set; }

        [XmlAttribute]
        public string Physics { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("HideType")]
        public PELTELOR.ElreVia.Core.DeviceTypeHideType[] HideType { get; set; }

        [XmlElement("SubDevice")]
        public DeviceTypeSubDevice[] SubDevice { get; set; }

        /// <summary>
        /// With no attribute on it, GroupType is read from and written to a child element of that
        /// name.
        /// </summary>
        public string GroupType { get; set; }
    }
}
