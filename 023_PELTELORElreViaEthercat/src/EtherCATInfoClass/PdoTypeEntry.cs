// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class PdoTypeEntry
    {
        public int BitLen { get; set; }

        public string SubIndex { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IndexType Index { get; set; }
    }
}
