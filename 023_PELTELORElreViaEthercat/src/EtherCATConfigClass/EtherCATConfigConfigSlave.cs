// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// Groups the per-slave sections. Mailbox and ProcessData use the same types that
    /// GetSlaveSettings fills into data.mailbox and data.processdata, and InitCmds uses
    /// ECatCmdType, the type of the commands it collects in initcommands.
    /// </summary>
    public class EtherCATConfigConfigSlave
    {
        public ECatCmdType[] InitCmds { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveInfo Info { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPort[] PreviousPort { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveDC DC { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailbox Mailbox { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveProcessData ProcessData { get; set; }
    }
}
