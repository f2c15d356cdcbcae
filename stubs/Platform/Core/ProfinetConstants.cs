// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class ProfinetConstants
    {
        public static IConnectorType ConnectorType { get; set; }
    }
}
