// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class ModuleTypeMailboxCoEInitCmd
    {
        public IData Data { get; set; }

        public string Comment { get; set; }

        public object[] Transition { get; set; }

        public IIndex Index { get; set; }

        public bool CompleteAccess { get; set; }

        public bool CompleteAccessSpecified { get; set; }

        public string SubIndex { get; set; }
    }
}
