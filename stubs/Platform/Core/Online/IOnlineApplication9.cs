// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication9 : IOnlineApplication8
    {
        event AfterApplicationResetEventHandler AfterApplicationReset;

        event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;

        event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;
    }
}
