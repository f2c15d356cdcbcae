// The part's EtherCAT description/configuration schema class, written from what its callers use.

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DiagnosticsTypeDiagMessage
    {
        public NameType[] MessageText { get; set; }

        public string TextId { get; set; }
    }
}
