// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IOnlineDevice4 : IOnlineDevice3
    {
        IDeviceAddress GetDeviceAddressInUse();
    }
}
