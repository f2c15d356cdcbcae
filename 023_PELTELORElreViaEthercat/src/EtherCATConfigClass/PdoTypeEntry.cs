// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class PdoTypeEntry
    {
        public NameType[] Name { get; set; }

        public int BitLen { get; set; }

        public EntryTypeIndex Index { get; set; }

        public string SubIndex { get; set; }

        public EntryTypeDataType DataType { get; set; }
    }
}
