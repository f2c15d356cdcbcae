// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDriver
    {
        System.Guid DriverGuid { get; }

        int MinPingInterval { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayParamDescription[] GetParameterDescriptions();

        PELTELOR.ElreVia.Core.Online.IDeviceAddress CreateDeviceAddress();

        PELTELOR.ElreVia.Core.Online.IDeviceAddress CreateDeviceAddress(object stSystemAddress);
    }
}
