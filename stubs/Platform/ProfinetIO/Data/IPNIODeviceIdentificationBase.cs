// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    public interface IPNIODeviceIdentificationBase
    {
        string StationName { get; }

        byte[] IPAddress { get; }

        byte[] SubnetMask { get; }

        byte[] DefaultGateway { get; }
    }
}
