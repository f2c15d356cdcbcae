// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication9 : PELTELOR.ElreVia.Core.Online.IOnlineApplication8
    {
        event PELTELOR.ElreVia.Core.AfterApplicationResetEventHandler AfterApplicationReset;

        event PELTELOR.ElreVia.Core.AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;

        event PELTELOR.ElreVia.Core.BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;
    }
}
