// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IBlockDriverReference
    {
        PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.ICmpBlkDrv Driver { get; set; }
        string Name { get; }
    }
}
