// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigMaster
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdType[] InitCmds { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigMasterEoE EoE { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigMasterMailboxStates MailboxStates { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigMasterInfo Info { get; set; }
    }
}
