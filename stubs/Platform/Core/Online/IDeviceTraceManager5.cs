// Stand-in for the platform's IDeviceTraceManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceTraceManager5 : IDeviceTraceManager4
    {
    }
}
