// Stand-in for the platform's X.509 operation that a certificate check on the device is asked about
// (a 32-bit value on the wire).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlineX509Operation : uint
    {
    }
}
