// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// GetSlaveSettings gets instances of this type from FillCycleFrameCmd for process-data sync
    /// managers that no FMMU of that direction covers, and keeps them in liAdditionalCyclicCmds.
    /// </summary>
    public class EtherCATConfigConfigCyclicFrameCmd
    {
        public int Item { get; set; }

        public int[] Items { get; set; }

        public int Cmd { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.CopyInfosTypeCopyInfo[] CopyInfos { get; set; }

        public bool CntSpecified { get; set; }

        public int Cnt { get; set; }

        public ItemsChoiceType2[] ItemsElementName { get; set; }

        public int OutputOffs { get; set; }

        public int InputOffs { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The states come from EtherCATConfigConfigCyclicFrameCmdState. The forced cyclic commands
        /// are built with OP and SAFEOP.
        /// </summary>
        public EtherCATConfigConfigCyclicFrameCmdState[] State { get; set; }
    }
}
