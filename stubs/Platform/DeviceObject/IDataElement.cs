// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement
    {
        string Value { get; set; }

        PELTELOR.ElreVia.DeviceObject.IInfo Info { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IDataElement> SubElements { get; }

        object Name { get; }

        string BaseType { get; }

        string MaxValue { get; }

        string MinValue { get; }

        bool IsEnumeration { get; }

        bool IsRangeType { get; }

        string DefaultValue { get; }

        string Unit { get; }

        string Description { get; }

        string VisibleName { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        bool HasSubElements { get; }

        string Identifier { get; }

        string UserComment { get; set; }

        PELTELOR.ElreVia.DeviceObject.IEnumerationValue EnumerationValue { get; set; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.ICustomItem> CustomItems { get; }

        string GetTypeString();

        long GetBitSize();

        PELTELOR.ElreVia.DeviceObject.AccessRight GetAccessRight(bool arg0);

        PELTELOR.ElreVia.DeviceObject.IDataElement this[string component] { get; }
    }
}
