// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderDeviceInfo2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo
    {
        void AddSubCategory(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef sRef, string type);
    }
}
