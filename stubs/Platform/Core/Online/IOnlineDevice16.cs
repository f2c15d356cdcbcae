// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice16 : PELTELOR.ElreVia.Core.Online.IOnlineDevice15
    {
        string LoggedOnPassword { get; }

        string LoggedOnUsername { get; }

        void Disconnect();

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName);

        void Connect();

        void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentToFind);
    }
}
