// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice16 : IOnlineDevice15
    {
        string LoggedOnPassword { get; }

        string LoggedOnUsername { get; }

        void Disconnect();

        IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName);

        void Connect();

        void SetDeviceIdentification(IDeviceIdentification deviceIdentToFind);
    }
}
