// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IConnector8 : IConnector7
    {
        IDeviceIdentification[] AllowOnlyDevices { get; }
    }
}
