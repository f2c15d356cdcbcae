// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement
    {
        string Value { get; set; }

        IInfo Info { get; }

        IDataElementCollection SubElements { get; }

        string Name { get; }

        string BaseType { get; }

        string MaxValue { get; }

        string MinValue { get; }

        bool IsEnumeration { get; }

        bool IsRangeType { get; }

        string DefaultValue { get; }

        string Unit { get; }

        string Description { get; }

        string VisibleName { get; }

        IIoMapping IoMapping { get; }

        bool HasSubElements { get; }

        string Identifier { get; }

        string UserComment { get; set; }

        IEnumerationValue EnumerationValue { get; set; }

        ICustomItemList CustomItems { get; }

        string GetTypeString();

        long GetBitSize();

        AccessRight GetAccessRight(bool arg0);

        IDataElement this[string component] { get; }
    }
}
