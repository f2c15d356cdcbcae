// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IConnectorType
    {
        object PNSlaveModuleConnector { get; }

        object PNSlaveConnector { get; }

        object PNMasterConnector { get; }

        object PNModuleSubConnector { get; }
    }
}
