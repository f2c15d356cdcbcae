// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderBitfieldType
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderComponent AddComponent(string strItem, string pREFIX_STD_BOOL, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType bitType, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef strRef);
    }
}
