// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum PNIOConnectorTypes
    {
        PROFINET,
        PROFINET_IO,
        PROFINET_IO2
    }
}
