// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class SlotType
    {
        public object[] Items { get; set; }

        public string MinInstances { get; set; }

        public string MaxInstances { get; set; }

        public string SlotPdoIncrement { get; set; }

        public string SlotGroupPdoIncrement { get; set; }

        public string SlotIndexIncrement { get; set; }

        public string SlotGroupIndexIncrement { get; set; }

        public string SlotGroup { get; set; }
    }
}
