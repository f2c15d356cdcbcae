// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core.Commands.SystemCommands
{
    public interface INavigatorControl6 : INavigatorControl5
    {
        bool UpdateGlobalSelection { get; }
    }
}
