// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class PdoType
    {
        [XmlAttribute]
        public int OSMax { get; set; }

        /// <summary>
        /// XmlSerializer sets this when an OSMax attribute is read, and writes OSMax only while it
        /// is true, so a missing attribute can be told apart from zero.
        /// </summary>
        [XmlIgnore]
        public bool OSMaxSpecified { get; set; }

        [XmlAttribute]
        public int OSMin { get; set; }

        [XmlIgnore]
        public bool OSMinSpecified { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IndexType Index { get; set; }

        /// <summary>
        /// Each Entry child element is read as a PdoTypeEntry into this object array, so items must
        /// be cast back.
        /// </summary>
        [XmlElement("Entry", typeof(PdoTypeEntry))]
        public object[] Entry { get; set; }
    }
}
