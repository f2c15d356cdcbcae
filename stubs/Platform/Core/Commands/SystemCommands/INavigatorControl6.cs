// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands.SystemCommands
{
    public interface INavigatorControl6 : PELTELOR.ElreVia.NavigatorControl.INavigatorControl5
    {
        bool UpdateGlobalSelection { get; }
    }
}
