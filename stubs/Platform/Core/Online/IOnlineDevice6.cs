// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice6 : IOnlineDevice5
    {
        void RegisterBootApplication(string applicationName);
    }
}
