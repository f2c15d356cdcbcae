// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderStructType
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderComponent AddComponent(string name2, string recordDataTypeName, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType defaultValue, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef stringRef2);
    }
}
