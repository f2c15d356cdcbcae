// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class ModuleTypeMailboxCoEInitCmd
    {
        [XmlElement("Transition")]
        public ModuleTypeMailboxCoEInitCmdTransition[] Transition { get; set; }

        public IndexType Index { get; set; }

        public string SubIndex { get; set; }

        public ModuleTypeMailboxCoEInitCmdData Data { get; set; }

        public string Comment { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; }

        [XmlIgnore]
        public bool CompleteAccessSpecified { get; set; }
    }
}
