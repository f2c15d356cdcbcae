// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway2 : PELTELOR.ElreVia.Core.Online.IGateway
    {
        bool IsConnected { get; }

        void Disconnect();

        void EndResolveBlockDriverAddress(System.IAsyncResult asyncResForEnumDevices);

        System.IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void Connect();

        System.IAsyncResult BeginEnumDevices(PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        System.IAsyncResult BeginResolveBlockDriverAddress(PELTELOR.ElreVia.Core.Online.BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndResolveAddress(System.IAsyncResult asyncResult);
    }
}
