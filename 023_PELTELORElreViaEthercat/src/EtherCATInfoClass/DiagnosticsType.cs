// The part's EtherCAT description/configuration schema class, written from what its callers use.

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class DiagnosticsType
    {
        public DiagnosticsTypeDiagMessage[] DiagMessage { get; set; }
    }
}
