// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderComponent2 : IBuilderComponent
    {
        void SetAttributeOfflineAccess(AccessRight none);
    }
}
