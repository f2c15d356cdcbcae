// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class WpfUserControlWrapper
    {
        public WpfUserControlWrapper(MainUC mainUC, object pC_Black16, object softParameterEditor, string sOFTPARAMPAGEIDENTIFIER, bool arg4)
        {
        }
    }
}
