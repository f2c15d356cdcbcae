// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class InfoType
    {
        public InfoTypePort[] Port { get; set; }

        public string IdentificationAdo { get; set; }

        public bool IdentificationReg134 { get; set; }

        public bool IdentificationReg134Specified { get; set; }
    }
}
