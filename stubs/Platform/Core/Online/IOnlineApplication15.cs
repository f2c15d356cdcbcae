// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication15 : PELTELOR.ElreVia.Core.Online.IOnlineApplication14
    {
        event PELTELOR.ElreVia.Core.BeforeApplicationResetEventHandler BeforeApplicationReset;
    }
}
