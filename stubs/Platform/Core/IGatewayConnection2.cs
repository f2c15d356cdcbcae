// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection2 : IGatewayConnection
    {
        void EndResolveAddress(IAsyncResult asyncResult);

        IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback callback, object state);

        void EndResolveBlockDriverAddress(IAsyncResult asyncResult);

        IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback callback, object state);
    }
}
