// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceResolver
    {
        IDeviceIdentification GetDeviceIdentification(string fullName);
    }
}
