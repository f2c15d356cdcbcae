// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayDriver
    {
        string Name { get; }

        Guid DriverGuid { get; }

        IGatewayParams CreateParams();

        IGatewayParamDescription[] GetParameterDescriptions();
        int MinPingInterval { get; }

        IDeviceAddress CreateDeviceAddress();

        IDeviceAddress CreateDeviceAddress(object stSystemAddress);
    }
}
