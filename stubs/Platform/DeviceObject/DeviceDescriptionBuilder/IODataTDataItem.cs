// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IODataTDataItem
    {
        DataItemTypeEnumT DataType { get; }

        int Length { get; }

        bool UseAsBits { get; }

        IODataTDataItemBitDataItem[] BitDataItem { get; }

        string TextId { get; }
    }
}
