// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderLib3 : IBuilderLib2
    {
        void LoadAsSystemLibrary(bool bEnable);
    }
}
