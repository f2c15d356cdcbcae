// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class NameType
    {
        public string Value { get; set; }

        public string LcId { get; set; }
    }
}
