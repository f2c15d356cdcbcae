// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public class NetworkScanFlags
    {
        public static PlcCommNetworkScanSearchTypeFlags IgnoreNetwork { get; set; }
    }
}
