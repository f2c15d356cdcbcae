// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayDriver
    {
        string Name { get; }

        System.Guid DriverGuid { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayParams CreateParams();

        PELTELOR.ElreVia.Core.Online.IGatewayParamDescription[] GetParameterDescriptions();
        int MinPingInterval { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceAddress CreateDeviceAddress();

        PELTELOR.ElreVia.Core.Online.IDeviceAddress CreateDeviceAddress(object stSystemAddress);
    }
}
