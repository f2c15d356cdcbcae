// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl7 : PELTELOR.ElreVia.Core.Commands.SystemCommands.INavigatorControl6
    {
        PELTELOR.ElreVia.NavigatorControl.NavigatorControlAddObjectFilterCallback AddObjectFilterCallback { get; set; }
    }
}
