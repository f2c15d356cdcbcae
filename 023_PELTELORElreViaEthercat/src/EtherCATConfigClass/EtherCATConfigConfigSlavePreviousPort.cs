// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigSlavePreviousPort
    {
        public bool PhysAddrSpecified { get; set; }

        public int PhysAddr { get; set; }

        public string Selected { get; set; }

        public object Port { get; set; }
    }
}
