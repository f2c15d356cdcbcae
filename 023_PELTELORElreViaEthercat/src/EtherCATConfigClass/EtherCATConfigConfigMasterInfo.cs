// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigMasterInfo
    {
        public byte[] Destination { get; set; }

        public byte[] Source { get; set; }

        public byte[] EtherType { get; set; }

        public string Name { get; set; }
    }
}
