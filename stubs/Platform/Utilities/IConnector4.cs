// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IConnector4 : IConnector3
    {
    }
}
