// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfig
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfig Config { get; set; }
    }
}
