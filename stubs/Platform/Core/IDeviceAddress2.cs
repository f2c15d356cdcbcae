// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceAddress2 : IDeviceAddress
    {
        string VolatileNodeName { get; set; }
    }
}
