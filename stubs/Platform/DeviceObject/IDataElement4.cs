// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement4 : PELTELOR.ElreVia.DeviceObject.IDataElement3
    {
        string BaseType { get; }

        bool IsEnumeration { get; }

        System.Collections.Generic.IList<object> SubElements { get; }

        object CustomItems { get; }

        string VisibleName { get; }

        string Identifier { get; }

        bool HasSubElements { get; }

        bool HasBaseType { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        string GetTypeString();

        void SetDescription(PELTELOR.ElreVia.DeviceObject.IStringRef strRef);

        void SetName(PELTELOR.ElreVia.DeviceObject.IStringRef stringRefName);

        object GetBitOffset();

        int GetBitSize();
    }
}
