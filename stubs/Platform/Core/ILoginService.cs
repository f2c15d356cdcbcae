// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILoginService
    {
        event System.EventHandler<PELTELOR.ElreVia.OnlineCommands.LoginServiceEventArgs> CompoundLoginFinished;
    }
}
