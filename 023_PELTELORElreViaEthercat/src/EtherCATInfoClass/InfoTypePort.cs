// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class InfoTypePort
    {
        public InfoTypePortType Type { get; set; }

        public string Label { get; set; }
    }
}
