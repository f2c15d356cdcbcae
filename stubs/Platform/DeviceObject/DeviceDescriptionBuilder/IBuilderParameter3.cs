// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter3 : IBuilderParameter2
    {
        void SetAttributeOnlineAccess(AccessRight readWriteAccess);

        void SetAttributeOfflineAccess(AccessRight readAccess);

        void SetAttributeDownload(bool arg0);
    }
}
