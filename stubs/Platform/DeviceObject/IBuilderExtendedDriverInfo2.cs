// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderExtendedDriverInfo2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderExtendedDriverInfo
    {
    }
}
