// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension4 : INavigatorControlExtension3
    {
        NavigatorActionButtonCallback GetAdditionalActionButtonCallback(INavigatorControl control);
    }
}
