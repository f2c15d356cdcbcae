// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DiagnosticsTypeDiagMessage
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.NameType[] MessageText { get; set; }

        public string TextId { get; set; }
    }
}
