// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILogicalDevice2 : PELTELOR.ElreVia.Core.Objects.ILogicalDevice
    {
        bool MappingPossible { get; set; }

        System.Collections.Generic.IList<object> MappedDevices { get; }

        bool IsPhysical { get; }
    }
}
