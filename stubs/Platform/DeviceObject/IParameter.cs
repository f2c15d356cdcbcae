// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter : PELTELOR.ElreVia.DeviceObject.IDataElement
    {
        int Id { get; }

        string Value { get; set; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IDataElement> SubElements { get; }

        PELTELOR.ElreVia.DeviceObject.ChannelType ChannelType { get; }

        bool Download { get; }

        string VisibleName { get; }

        string BaseType { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSection Section { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.ICustomItem> CustomItems { get; }

        string Identifier { get; }

        string Description { get; }

        bool HasSubElements { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        string UserComment { get; }

        string DefaultValue { get; }

        PELTELOR.ElreVia.DeviceObject.AccessRight GetAccessRight(bool arg0);

        object GetBitSize();

        object this[string arg0] { get; }
    }
}
