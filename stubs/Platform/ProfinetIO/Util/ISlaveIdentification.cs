// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    public interface ISlaveIdentification
    {
        byte[] DefaultGateway { get; set; }

        byte[] SubnetMask { get; set; }

        byte[] IPAddress { get; set; }

        byte[] Mac { get; }

        string StationName { get; set; }
    }
}
