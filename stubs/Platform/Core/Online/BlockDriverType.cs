// Stand-in for the platform (declared from what its callers use): a target reached directly
// through its gateway has no block driver (None, the value of a description that names none).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum BlockDriverType
    {
        None,
        blkDrvTcp,
        blkDrvUdp,
        Ip,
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
