// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class NetworkScanFlags
    {
        public static PELTELOR.ElreVia.DataSourceObject.PlcCommNetworkScanSearchTypeFlags IgnoreNetwork { get; set; }
    }
}
