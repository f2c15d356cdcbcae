// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigSlaveProcessDataRecv
    {
        public int BitStart { get; set; }
        public int BitLength { get; set; }
    }
}
