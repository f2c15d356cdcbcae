// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICustomOnlineDevice : PELTELOR.ElreVia.Core.Online.IOnlineDevice
    {
        void Initialize(System.Guid empty);
    }
}
