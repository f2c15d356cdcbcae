// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter
    {
        void SetAttributeDiag(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.DiagType atClearDiag);

        void SetAttributeOnlineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight axReadWriteForce);

        void SetAttributeOfflineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight axReadWrite);

        void SetAttributeFunctional(bool arg0);

        void SetAttributeDownload(bool arg0);

        void SetDescription(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef diagAckDescriptionRef);

        void AddCustomType(string stPrimitiveDataTypeSpecificProperty);

        void SetUnit(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef paraUnit);

        void SetAttributeChannel(PELTELOR.ElreVia.DeviceObject.ChannelType channeltype);
    }
}
