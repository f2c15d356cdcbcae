// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigCyclicFrame
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd> Cmd { get; set; }
    }
}
