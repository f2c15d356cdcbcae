// Stand-in for the platform's IGateway interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway2 : IGateway
    {
        bool IsConnected { get; }

        void Disconnect();

        System.IAsyncResult BeginEnumDevices(PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndEnumDevices(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginResolveBlockDriverAddress(PELTELOR.ElreVia.Core.Online.BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndResolveBlockDriverAddress(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, PELTELOR.ElreVia.Core.Online.EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndResolveAddress(System.IAsyncResult asyncResult);
    }
}
