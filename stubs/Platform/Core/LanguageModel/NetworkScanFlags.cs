// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DataSourceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class NetworkScanFlags
    {
        public static PlcCommNetworkScanSearchTypeFlags IgnoreNetwork { get; set; }
    }
}
