// Stand-in for the platform's PROFINET connector module types (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public static class PNIOConnectorTypes
    {
        public const int PROFINET = 80;
        public const int PROFINET_IO = 81;
        public const int PROFINET_IO2 = 82;
    }
}
