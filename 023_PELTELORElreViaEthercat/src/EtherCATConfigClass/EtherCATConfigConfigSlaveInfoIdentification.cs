// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigSlaveInfoIdentification
    {
        public string Ado { get; set; }

        public string Value { get; set; }
    }
}
