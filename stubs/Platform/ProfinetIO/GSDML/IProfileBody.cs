// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IProfileBody
    {
        IApplicationProcess ApplicationProcess { get; }

        DeviceIdentityT DeviceIdentity { get; }

        IDeviceFunction DeviceFunction { get; }
    }
}
