// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.CodeGeneration.LogicalDeviceData
{
    public class ConnectorTypes
    {
        public static object PN_Master { get; set; }

        public static object PN2_Slave { get; set; }

        public static object PN2_Module { get; set; }

        public static object PNSlave_Provider { get; set; }
    }
}
