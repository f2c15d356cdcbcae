// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigSlaveDC
    {
        public bool ReferenceClockSpecified { get; set; }

        public bool ReferenceClock { get; set; }

        public bool ShiftTimeSpecified { get; set; }

        public int ShiftTime { get; set; }

        public bool CycleTime1Specified { get; set; }

        public int CycleTime1 { get; set; }

        public bool CycleTime0Specified { get; set; }

        public int CycleTime0 { get; set; }
    }
}
