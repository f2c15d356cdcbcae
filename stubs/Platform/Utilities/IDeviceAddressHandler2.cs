// Stand-in for the platform (declared from what its callers use).
using System.Net;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeviceAddressHandler2 : IDeviceAddressHandler
    {
        IDeviceAddress GetDeviceAddressForIPAddress(IPAddress ipAddr, ushort usPort, IGateway gateway);

        IDeviceAddress GetDeviceAddressForName(string stDeviceName, IGateway gateway);
    }
}
