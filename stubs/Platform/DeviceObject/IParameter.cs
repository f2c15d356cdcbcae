// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter : IDataElement
    {
        int Id { get; }

        string Value { get; set; }

        IList<IDataElement> SubElements { get; }

        ChannelType ChannelType { get; }

        bool Download { get; }

        string VisibleName { get; }

        string BaseType { get; }

        IParameterSection Section { get; }

        IList<ICustomItem> CustomItems { get; }

        string Identifier { get; }

        string Description { get; }

        bool HasSubElements { get; }

        IIoMapping IoMapping { get; }

        string UserComment { get; }

        string DefaultValue { get; }

        AccessRight GetAccessRight(bool arg0);

        object GetBitSize();

        object this[string arg0] { get; }
    }
}
