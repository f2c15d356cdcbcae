// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderEnumType
    {
        PELTELOR.ElreVia.DeviceObject.IBuilderEnum AddEnum(string stIdentifier, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType valueType, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef visibleName);
    }
}
