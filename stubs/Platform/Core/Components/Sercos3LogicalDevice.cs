// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class Sercos3LogicalDevice
    {
        public static string CreateMD5String(byte[] arrBytesForSafetyConfigParam)
        {
            throw new System.NotImplementedException();
        }

        public Sercos3LogicalDevice()
        {
        }
        public PELTELOR.ElreVia.Core.Components.ICSos CSos { get; set; }

        public string DeviceVersion { get; set; }

        public string DeviceIdentification { get; set; }

        public PELTELOR.ElreVia.Core.Components.Sercos3Device Device { get; set; }

        public PELTELOR.ElreVia.Core.CSosTypeSafetyApplication CSosApplication { get; set; }
    }
}
