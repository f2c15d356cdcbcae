// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class PNIODeviceIdentificationBase
    {
        public string StationName { get; set; }

        public byte[] DefaultGateway { get; set; }

        public byte[] SubnetMask { get; set; }

        public byte[] IPAddress { get; set; }
    }
}
