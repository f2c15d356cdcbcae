// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderDeviceInfo2 : IBuilderDeviceInfo
    {
        void AddSubCategory(IBuilderStringRef sRef, string type);
    }
}
