// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class PdoType
    {
        public int OSMax { get; set; }

        public bool OSMaxSpecified { get; set; }

        public int OSMin { get; set; }

        public bool OSMinSpecified { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IIndex Index { get; set; }

        public System.Collections.Generic.IEnumerable<object> Entry { get; set; }
    }
}
