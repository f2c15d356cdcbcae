// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IOnlineDevice4 : PELTELOR.ElreVia.Core.Online.IOnlineDevice3
    {
        PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressInUse();
    }
}
