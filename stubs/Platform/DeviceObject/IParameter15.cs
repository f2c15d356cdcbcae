// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter15 : PELTELOR.ElreVia.Core.IParameter14
    {
        PELTELOR.ElreVia.DeviceObject.IDataElementCollection SubElements { get; }

        string Description { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        object AlwaysMapping { get; set; }

        string ParamType { get; }

        string DriverSpecific { get; set; }

        string BaseType { get; }

        void SetParameterId(long parameterID2);

        void SetDescription(PELTELOR.ElreVia.DeviceObject.IStringRef name);

        void SetName(PELTELOR.ElreVia.DeviceObject.IStringRef name);
    }
}
