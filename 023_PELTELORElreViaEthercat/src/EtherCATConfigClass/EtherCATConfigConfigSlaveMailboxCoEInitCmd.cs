// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigSlaveMailboxCoEInitCmd
    {
        public TransitionType[] Transition { get; set; }

        public byte[] Data { get; set; }

        public bool CompleteAccessSpecified { get; set; }

        public bool CompleteAccess { get; set; }

        public int Ccs { get; set; }

        public int Timeout { get; set; }

        public string Comment { get; set; }

        public int SubIndex { get; set; }

        public int Index { get; set; }
    }
}
