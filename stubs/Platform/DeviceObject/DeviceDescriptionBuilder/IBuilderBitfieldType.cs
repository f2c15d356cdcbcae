// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderBitfieldType
    {
        IBuilderComponent AddComponent(string strItem, string typeName, IBuilderValueType bitType, IBuilderStringRef strRef);
    }
}
