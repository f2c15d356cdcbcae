// Stand-in for the platform's PROFINET constants: the module types of the PROFINET connectors
// (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class ProfinetConstants
    {
        public enum ConnectorType
        {
            PNMasterConnector = 80,
            PNSlaveConnector = 81,
            PNSlaveModuleConnector = 82,
            PNModuleSubConnector = 84
        }
    }
}
