// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    /// <summary>
    /// Maps the slot layout of a modular device: module PDO groups and slots as repeated child
    /// elements. The increment and count limits are attributes kept as the raw XML strings, so any
    /// number parsing is left to whoever reads them.
    /// </summary>
    public class DeviceTypeSlots
    {
        [XmlElement("ModulePdoGroup")]
        public PELTELOR.ElreVia.Core.DeviceTypeSlotsModulePdoGroup[] ModulePdoGroup { get; set; }

        [XmlElement("Slot")]
        public SlotType[] Slot { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }

        [XmlAttribute]
        public string MaxSlotGroupCount { get; set; }

        [XmlAttribute]
        public string MaxSlotCount { get; set; }
    }
}
