// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice20 : PELTELOR.ElreVia.Core.Online.IOnlineDevice19
    {
        void ResetOrigin(PELTELOR.ElreVia.Core.ResetOriginConfigurations resetOrigin);
    }
}
