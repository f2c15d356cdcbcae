// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice11 : PELTELOR.ElreVia.Core.Online.IOnlineDevice10
    {
        bool IsConnected { get; }

        void ForceDisconnect();

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long arg0, int arg1);

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stVendorIdent, out string stDeviceIdent, out string stVersion);

        void SharedDisconnect(object realInstance);

        void SharedConnect(object realInstance);
    }
}
