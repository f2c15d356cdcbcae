// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EnumInfoType
    {
        public NameType[] Text { get; set; }

        public string Enum { get; set; }
    }
}
