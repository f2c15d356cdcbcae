// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter15 : IParameter14
    {

        bool AlwaysMapping { get; set; }
    }
}
