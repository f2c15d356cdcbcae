// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// A plain data holder with settable properties and no logic, so each value keeps its default
    /// until a caller sets it.
    /// </summary>
    public class EtherCATConfigConfigSlaveMailboxQuameVikInitCmd
    {
        /// <summary>
        /// Transition and Data are arrays that start as null.
        /// </summary>
        public EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition[] Transition { get; set; }

        public byte[] Data { get; set; }

        public int Attribute { get; set; }

        public int Elements { get; set; }

        public int DriveNo { get; set; }

        public int OpCode { get; set; }

        public int Timeout { get; set; }

        public string Comment { get; set; }

        public int IDN { get; set; }
    }
}
