// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IProfileBody
    {
        PELTELOR.ElreVia.ProfinetIO.GSDML.IApplicationProcess ApplicationProcess { get; }

        PELTELOR.ElreVia.Core.DeviceIdentityT DeviceIdentity { get; }

        PELTELOR.ElreVia.ProfinetIO.GSDML.IDeviceFunction DeviceFunction { get; }
    }
}
