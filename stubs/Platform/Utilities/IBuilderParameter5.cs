// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IBuilderParameter5 : IBuilderParameter4
    {
    }
}
