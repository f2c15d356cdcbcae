// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class PdoTypeEntry
    {
        public PdoTypeEntry()
        {
        }
        public IIndex Index { get; set; }

        public string Comment { get; set; }

        public IDataType DataType { get; set; }

        public NameType[] Name { get; set; }

        public object BitLen { get; set; }

        public string SubIndex { get; set; }
    }
}
