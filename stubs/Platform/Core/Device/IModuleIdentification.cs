// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IModuleIdentification : IDeviceIdentification
    {
        string ModuleId { get; }
    }
}
