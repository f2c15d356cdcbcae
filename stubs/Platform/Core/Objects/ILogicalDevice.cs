// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILogicalDevice
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMappedDevice> MappedDevices { get; }

        bool IsPhysical { get; }

        bool IsLogical { get; }
    }
}
