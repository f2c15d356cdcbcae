// Stand-in for the platform's device types of fieldbus devices (declared from what its callers
// use): the PROFINET ones are the device types that the GSDML converter gives its devices, the
// module types of their connectors.
namespace PELTELOR.ElreVia.DeviceObject
{
    public static class DeviceType
    {
        public const int ENIP = 0x70;
        public const int PNMaster = 80;
        public const int PNSlave = 81;
        public const int PNModule = 82;
        public const int PNSubmodule = 84;
    }
}
