// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    /// <summary>
    /// Describes one slot of a modular device; every attribute, including the instance limits and
    /// the increments, is kept as the raw XML string.
    /// </summary>
    public class SlotType
    {
        /// <summary>
        /// Marked XmlIgnore, so XmlSerializer neither fills nor writes Items.
        /// </summary>
        [XmlIgnore]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string MinInstances { get; set; }

        [XmlAttribute]
        public string MaxInstances { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroup { get; set; }
    }
}
