// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Ethercat.EtherCATModuleClass;

namespace PELTELOR.ElreVia.Core
{
    public class DiagnosticsTypeDiagMessage
    {
        public NameType[] MessageText { get; set; }

        public string TextId { get; set; }
    }
}
