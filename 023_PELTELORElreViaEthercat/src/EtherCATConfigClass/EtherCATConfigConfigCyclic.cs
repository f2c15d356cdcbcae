// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigCyclic
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrame[] Frame { get; set; }

        public int CycleTime { get; set; }

        public bool CycleTimeSpecified { get; set; }

        public int Priority { get; set; }

        public bool PrioritySpecified { get; set; }
    }
}
