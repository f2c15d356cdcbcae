// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement4 : IDataElement3
    {
        string BaseType { get; }

        bool IsEnumeration { get; }

        IList<object> SubElements { get; }

        object CustomItems { get; }

        string VisibleName { get; }

        string Identifier { get; }

        bool HasSubElements { get; }

        bool HasBaseType { get; }

        IIoMapping IoMapping { get; }

        string GetTypeString();

        void SetDescription(IStringRef strRef);

        void SetName(IStringRef stringRefName);

        object GetBitOffset();

        int GetBitSize();
    }
}
