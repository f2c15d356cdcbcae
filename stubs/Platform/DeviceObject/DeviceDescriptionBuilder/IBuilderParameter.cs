// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter
    {
        void AddCustomType(string customType);

        void SetAttributeChannel(ChannelType ixNone);

        void SetAttributeOnlineAccess(AccessRight axReadWrite);

        void SetAttributeOfflineAccess(AccessRight axReadWrite);

        void SetAttributeDownload(bool arg0);

        void SetDescription(IBuilderStringRef strrefParameterSectionDescDev);

        void SetAttributeFunctional(bool arg0);
    }
}
