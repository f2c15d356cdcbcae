// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class PdoTypeEntry
    {
        public IndexType Index { get; set; }

        public string SubIndex { get; set; }

        public int BitLen { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        public string Comment { get; set; }

        public PdoTypeEntryDataType DataType { get; set; }
    }
}
