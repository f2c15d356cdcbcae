// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum BlockDriverType
    {
        blkDrvTcp,
        blkDrvUdp,
        Ip,
        None,
        IpRoute,
        TCP,
        Serial,
        Tcp,
        CanClient,
        CanServer,
        Com,
        DirectCall,
        Shm,
        Udp,
        Usb
    }
}
