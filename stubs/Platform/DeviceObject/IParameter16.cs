// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter16 : IParameter15
    {
        ISubElements SubElements { get; }

        object AlwaysMappingMode { get; set; }

        bool AlwaysMapping { get; set; }

        object DriverSpecific { get; }

        void SetAccessRight(bool arg0, AccessRight nONE);
    }
}
