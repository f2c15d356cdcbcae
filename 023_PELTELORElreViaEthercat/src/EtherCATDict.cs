// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Core
{
    public class EtherCATDict
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.DictionaryType Dictionary { get; set; }
    }
}
