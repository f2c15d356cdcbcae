// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection2 : IGatewayConnection
    {
        void EndResolveAddress(IAsyncResult asyncResult);

        IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback arg2, AsyncCallback arg3, object arg4);

        void EndResolveBlockDriverAddress(IAsyncResult asyncResult);

        IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback arg4, AsyncCallback arg5, object arg6);
    }
}
