// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice16 : IOnlineDevice15
    {
        string LoggedOnPassword { get; }

        string LoggedOnUsername { get; }
    }
}
