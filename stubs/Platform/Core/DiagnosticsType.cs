// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DiagnosticsType
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DiagnosticsTypeDiagMessage> DiagMessage { get; set; }
    }
}
