// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// Sm0 to Sm3 keep the hardware sync manager numbers. Items and ItemsElementName are parallel
    /// arrays: entry n of the second says whether entry n of the first is an RxPdo or a TxPdo. Send
    /// and Recv hold the bit ranges of the slave's cyclic commands.
    /// </summary>
    public class EtherCATConfigConfigSlaveProcessData
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataRecv[] Recv { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend[] Send { get; set; }

        public ItemsChoiceType1[] ItemsElementName { get; set; }

        public PdoType[] Items { get; set; }

        public PELTELOR.ElreVia.Core.SyncManagerSettings Sm3 { get; set; }

        public PELTELOR.ElreVia.Core.SyncManagerSettings Sm2 { get; set; }

        public PELTELOR.ElreVia.Core.SyncManagerSettings Sm1 { get; set; }

        public PELTELOR.ElreVia.Core.SyncManagerSettings Sm0 { get; set; }
    }
}
