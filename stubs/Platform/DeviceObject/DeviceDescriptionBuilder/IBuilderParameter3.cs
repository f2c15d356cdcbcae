// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter3 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter2
    {
        void SetAttributeOnlineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight readWriteAccess);

        void SetAttributeOfflineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight readAccess);

        void SetAttributeDownload(bool arg0);
    }
}
