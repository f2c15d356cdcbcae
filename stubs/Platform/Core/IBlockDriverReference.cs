// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.Core
{
    public interface IBlockDriverReference
    {
        ICmpBlkDrv Driver { get; set; }
        string Name { get; }
    }
}
