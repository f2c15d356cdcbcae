// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter16 : IParameter15
    {

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.AlwaysMappingMode AlwaysMappingMode { get; set; }
    }
}
