// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter2 : IBuilderParameter
    {
        void SetAttributeDiag(DiagType atClearDiag);

        void SetAttributeOnlineAccess(AccessRight axReadWriteForce);

        void SetAttributeOfflineAccess(AccessRight axReadWrite);

        void SetAttributeFunctional(bool arg0);

        void SetAttributeDownload(bool arg0);

        void SetDescription(IBuilderStringRef diagAckDescriptionRef);

        void AddCustomType(string stPrimitiveDataTypeSpecificProperty);

        void SetUnit(IBuilderStringRef paraUnit);

        void SetAttributeChannel(ChannelType channeltype);
    }
}
