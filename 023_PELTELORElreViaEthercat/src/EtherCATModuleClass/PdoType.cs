// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    /// <summary>
    /// Describes one PDO with its index, names, excluded PDOs and entries.
    /// </summary>
    public class PdoType
    {
        public IndexType Index { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Exclude")]
        public PdoTypeExclude[] Exclude { get; set; }

        [XmlElement("Entry")]
        public PdoTypeEntry[] Entry { get; set; }

        [XmlAttribute]
        public int Su { get; set; }

        /// <summary>
        /// Each Specified flag tells XmlSerializer whether the matching attribute (Su, Sm, Virtual,
        /// Mandatory or Fixed) was present on reading and is to be written. While the flag is
        /// false, the attribute's property holds only its default, such as Sm = 0 or Fixed = false,
        /// and does not come from the description.
        /// </summary>
        [XmlIgnore]
        public bool SuSpecified { get; set; }

        [XmlAttribute]
        public int Sm { get; set; }

        [XmlIgnore]
        public bool SmSpecified { get; set; }

        [XmlAttribute]
        public bool Virtual { get; set; }

        [XmlIgnore]
        public bool VirtualSpecified { get; set; }

        [XmlAttribute]
        public bool Mandatory { get; set; }

        [XmlIgnore]
        public bool MandatorySpecified { get; set; }

        [XmlAttribute]
        public bool Fixed { get; set; }

        [XmlIgnore]
        public bool FixedSpecified { get; set; }
    }
}
