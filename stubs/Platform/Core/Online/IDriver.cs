// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDriver
    {
        Guid DriverGuid { get; }

        int MinPingInterval { get; }

        IGatewayParamDescription[] GetParameterDescriptions();

        IDeviceAddress CreateDeviceAddress();

        IDeviceAddress CreateDeviceAddress(object stSystemAddress);
    }
}
