// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class ECatCmdTypeValidate
    {
        public int Timeout { get; set; }

        public byte[] DataMask { get; set; }

        public byte[] Data { get; set; }

        public object Type { get; set; }
    }
}
