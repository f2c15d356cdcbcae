namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>The name of station and the addresses of a PROFINET controller or device.</summary>
    public class PNIODeviceIdentificationBase : IPNIODeviceIdentificationBase
    {
        public string StationName { get; set; }

        public byte[] IPAddress { get; set; }

        public byte[] SubnetMask { get; set; }

        public byte[] DefaultGateway { get; set; }
    }
}
