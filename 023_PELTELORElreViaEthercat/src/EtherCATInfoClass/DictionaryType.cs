// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DictionaryType
    {
        public DataTypeType[] DataTypes { get; set; }

        public System.Collections.Generic.IEnumerable<object> Objects { get; set; }
    }
}
