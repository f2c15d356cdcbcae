// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderStructType
    {
        IBuilderComponent AddComponent(string name, string recordDataTypeName, IBuilderValueType defaultValue, IBuilderStringRef stringRef);
    }
}
