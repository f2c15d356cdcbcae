// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter12 : PELTELOR.ElreVia.Core.IParameter11
    {
        PELTELOR.ElreVia.DeviceObject.ChannelType ChannelType { get; }

        long Id { get; }

        string Value { get; set; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        object Unit { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDataElement2> SubElements { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSection2 Section { get; }

        object CustomItems { get; }

        string ParamType { get; }

        bool HasSubElements { get; }

        string VisibleName { get; }

        string BaseType { get; }

        bool TraceSystemRecord { get; }

        void SetDownload(bool download);

        void MoveToSection(PELTELOR.ElreVia.DeviceObject.IParameterSection2 section);

        void SetUnit(PELTELOR.ElreVia.DeviceObject.IStringRef strRef);

        PELTELOR.ElreVia.DeviceObject.AccessRight GetAccessRight(bool arg0);
    }
}
