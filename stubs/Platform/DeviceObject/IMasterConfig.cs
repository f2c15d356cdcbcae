// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IMasterConfig
    {
        bool WatchdogActive { get; set; }

        bool WatchdogEnabled { get; set; }

        ushort WatchdogInterval { get; set; }

        byte[] DefaultSlaveGateway { get; set; }

        byte[] DefaultSlaveSubnetMask { get; set; }

        byte[] LastIPAddress { get; set; }

        byte[] FirstIPAddress { get; set; }

        byte[] DefaultGateway { get; set; }

        byte[] SubnetMask { get; set; }

        byte[] IPAddress { get; set; }

        string StationName { get; set; }
    }
}
