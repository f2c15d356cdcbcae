// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection2 : PELTELOR.ElreVia.Core.IGatewayConnection
    {
        void EndResolveAddress(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback arg2, System.AsyncCallback arg3, object arg4);

        void EndResolveBlockDriverAddress(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginResolveBlockDriverAddress(PELTELOR.ElreVia.Core.Online.BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback arg4, System.AsyncCallback arg5, object arg6);
    }
}
