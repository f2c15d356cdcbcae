// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeviceAddressHandler2 : PELTELOR.ElreVia.Controls.IDeviceAddressHandler
    {
        PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressForIPAddress(System.Net.IPAddress ipAddr, ushort usPort, PELTELOR.ElreVia.Core.Online.IGateway gateway);

        PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressForName(string stDeviceName, PELTELOR.ElreVia.Core.Online.IGateway gateway);
    }
}
