// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderComponent2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderComponent
    {
        void SetAttributeOfflineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight none);
    }
}
