// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DeviceTypeSubDevice
    {
        public string ProductCode { get; set; }

        public string RevisionNo { get; set; }
    }
}
