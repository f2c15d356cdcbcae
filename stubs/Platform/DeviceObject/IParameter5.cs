// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter5 : IParameter4
    {
        bool AlwaysMapping { get; set; }
    }
}
