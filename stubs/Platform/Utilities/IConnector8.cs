// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IConnector8 : PELTELOR.ElreVia.Utilities.IConnector7
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] AllowOnlyDevices { get; }
    }
}
