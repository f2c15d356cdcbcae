// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public enum ConnectionDirection
    {
        SERVER,
        CLIENT
    }
}
