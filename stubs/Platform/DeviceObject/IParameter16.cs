// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter16 : PELTELOR.ElreVia.DeviceObject.IParameter15
    {
        PELTELOR.ElreVia.DeviceObject.ISubElements SubElements { get; }

        object AlwaysMappingMode { get; set; }

        bool AlwaysMapping { get; set; }

        object DriverSpecific { get; }

        void SetAccessRight(bool arg0, PELTELOR.ElreVia.DeviceObject.AccessRight nONE);
    }
}
