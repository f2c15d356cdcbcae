// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// GetSlaveSettings stores the FillEcatCmd results of this type in each slave record's
    /// initcommands list, in the order the commands are added.
    /// </summary>
    public class ECatCmdType
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeValidate Item1 { get; set; }

        public object Item { get; set; }

        public int Retries { get; set; }

        public bool RetriesSpecified { get; set; }

        public int Cnt { get; set; }

        public bool CntSpecified { get; set; }

        public int[] Items { get; set; }

        public ItemsChoiceType[] ItemsElementName { get; set; }

        public ECatCmdTypeRequires Requires { get; set; }

        public bool RequiresSpecified { get; set; }

        public int Cmd { get; set; }

        public string Comment { get; set; }

        public bool BeforeSlave { get; set; }

        public bool BeforeSlaveSpecified { get; set; }

        /// <summary>
        /// The command lists in GetSlaveSettings are built as List&lt;TransitionType&gt; from the
        /// same enum.
        /// </summary>
        public TransitionType[] Transition { get; set; }
    }
}
