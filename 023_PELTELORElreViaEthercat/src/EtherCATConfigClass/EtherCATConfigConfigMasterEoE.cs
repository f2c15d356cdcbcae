// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigMasterEoE
    {
        public int MaxPorts { get; set; }

        public int MaxFrames { get; set; }

        public int MaxMACs { get; set; }
    }
}
