// Stand-in for the platform's online service ids: the service group of the PLC services of an
// application (forces, flow control).
namespace PELTELOR.ElreVia.Core.Online
{
    public static class OnlineServiceId
    {
        public const long Plc = 2;
    }
}
