// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IParameter13 : IParameter12
    {
        string DriverSpecific { get; set; }
    }
}
