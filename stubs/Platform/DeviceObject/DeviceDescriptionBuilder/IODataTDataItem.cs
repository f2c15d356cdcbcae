// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IODataTDataItem
    {
        PELTELOR.ElreVia.DeviceObject.DataItemTypeEnumT DataType { get; }

        int Length { get; }

        bool UseAsBits { get; }

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IODataTDataItemBitDataItem[] BitDataItem { get; }

        string TextId { get; }
    }
}
