// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ArrayInfoType
    {
        public string Elements { get; set; }
    }
}
