// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class PdoTypeEntry
    {
        public int BitLen { get; set; }

        public string SubIndex { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IIndex Index { get; set; }
    }
}
