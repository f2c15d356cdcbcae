// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice11 : IOnlineDevice10
    {

        void ForceDisconnect();

        IDeviceIdentification GetTargetIdent(out string stVendorIdent, out string stDeviceIdent, out string stVersion);
    }
}
