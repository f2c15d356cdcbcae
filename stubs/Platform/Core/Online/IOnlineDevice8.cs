// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice8 : IOnlineDevice7
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName);
    }
}
