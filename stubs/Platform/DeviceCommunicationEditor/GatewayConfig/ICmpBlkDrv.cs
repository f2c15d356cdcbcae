// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public interface ICmpBlkDrv
    {
        string Name { get; }
    }
}
