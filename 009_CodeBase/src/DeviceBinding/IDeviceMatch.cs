/*
 * Contracts for matching a device identification and choosing a connector from a collection;
 * IDeviceMatch2 adds a check on a single connector.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding
{
    public interface IDeviceMatch
    {
        bool IsMatch(IDeviceIdentification deviceIdentification);

        IConnector FindConnector(IConnectorCollection connectorCollection);
    }

    public interface IDeviceMatch2 : IDeviceMatch
    {
        bool IsValidConnector(IConnector connector);
    }
}
