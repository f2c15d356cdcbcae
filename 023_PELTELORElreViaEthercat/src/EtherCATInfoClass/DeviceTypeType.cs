// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DeviceTypeType
    {
        public string Value { get; set; }

        public string RevisionNo { get; set; }

        public string ProductCode { get; set; }

        public object ModulePdoGroup { get; set; }

        public bool ModulePdoGroupSpecified { get; set; }
    }
}
