// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter15 : IParameter14
    {
        IDataElementCollection SubElements { get; }

        string Description { get; }

        IIoMapping IoMapping { get; }

        object AlwaysMapping { get; set; }

        string ParamType { get; }

        string DriverSpecific { get; set; }

        string BaseType { get; }

        void SetParameterId(long parameterID2);

        void SetDescription(IStringRef name);

        void SetName(IStringRef name);
    }
}
