// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DeviceTypeProfile
    {
        public object Item { get; set; }

        public System.Collections.Generic.IEnumerable<object> Items1 { get; set; }
    }
}
