// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter
    {
        void AddCustomType(string arg0);

        void SetAttributeChannel(PELTELOR.ElreVia.DeviceObject.ChannelType ixNone);

        void SetAttributeOnlineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight axReadWrite);

        void SetAttributeOfflineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight axReadWrite);

        void SetAttributeDownload(bool arg0);

        void SetDescription(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef strrefParameterSectionDescDev);

        void SetAttributeFunctional(bool arg0);
    }
}
