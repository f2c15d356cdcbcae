// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice20 : IOnlineDevice19
    {
        void ResetOrigin(ResetOriginConfigurations resetOrigin);
    }
}
