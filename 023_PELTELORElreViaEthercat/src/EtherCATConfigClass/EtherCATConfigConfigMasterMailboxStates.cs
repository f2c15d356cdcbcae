// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigMasterMailboxStates
    {
        public int Count { get; set; }

        public int StartAddr { get; set; }
    }
}
