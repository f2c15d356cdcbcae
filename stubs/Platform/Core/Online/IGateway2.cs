// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway2 : IGateway
    {

        void EndResolveBlockDriverAddress(IAsyncResult asyncResForEnumDevices);

        IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

        IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

        IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

        void EndResolveAddress(IAsyncResult asyncResult);
    }
}
