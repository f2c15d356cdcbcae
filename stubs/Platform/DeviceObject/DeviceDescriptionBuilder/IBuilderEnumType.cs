// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderEnumType
    {
        IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName);
    }
}
