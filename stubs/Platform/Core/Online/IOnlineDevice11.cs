// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice11 : IOnlineDevice10
    {
        bool IsConnected { get; }

        void ForceDisconnect();

        IServiceReader ExecuteService(IServiceWriter service);

        ITaggedServiceWriter CreateService(long arg0, int arg1);

        IDeviceIdentification GetTargetIdent(out string stVendorIdent, out string stDeviceIdent, out string stVersion);

        void SharedDisconnect(object realInstance);

        void SharedConnect(object realInstance);
    }
}
