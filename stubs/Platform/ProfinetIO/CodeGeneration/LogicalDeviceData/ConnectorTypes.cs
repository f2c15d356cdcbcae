// Stand-in for the PROFINET code generation's connector module types (declared from what its
// callers use).
namespace PELTELOR.ElreVia.ProfinetIO.CodeGeneration.LogicalDeviceData
{
    public static class ConnectorTypes
    {
        public const int PN_Master = 80;
        public const int PNSlave_Provider = 81;
        public const int PN2_Slave = 81;
        public const int PN2_Module = 82;
    }
}
